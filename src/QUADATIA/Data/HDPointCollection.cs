using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace QUADATIA.Data
{
    /// <summary>
    /// 点文件集合: the points of one file, with the file's name, header ID and version.
    /// </summary>
    public abstract class HDPointCollection<T> : IEnumerable<T> where T : HDPoint
    {
        /// <summary>
        /// 点列表
        /// </summary>
        protected List<T> innerList = new List<T>();

        /// <summary>
        /// 文件版本
        /// </summary>
        protected int version;

        /// <summary>
        /// 文件头标识, taken from the extension.
        /// </summary>
        protected string fileIDString;

        private string fileName;

        /// <summary>
        /// 是否绘制点名
        /// </summary>
        public bool DrawPointName = true;

        /// <summary>
        /// 点名字体
        /// </summary>
        public Font FontText = new Font("Tahoma", 8F, FontStyle.Regular);

        protected HDPointCollection()
        {
            fileIDString = ExtName.ToUpperInvariant();
            fileName = DefaultFileName;
        }

        /// <summary>
        /// 默认文件名
        /// </summary>
        public abstract string DefaultFileName { get; }

        /// <summary>
        /// 扩展名
        /// </summary>
        public abstract string ExtName { get; }

        /// <summary>
        /// 文件名, relative to the working folder or a full path.
        /// </summary>
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        /// <summary>
        /// 文件全路径
        /// </summary>
        public string FileFullPath
        {
            get { return Path.GetFullPath(fileName); }
        }

        public abstract bool SaveFile();

        public abstract bool LoadFile();

        public abstract bool AppendFile(T p);

        public abstract bool ImportCsvFile(string filePath);

        public abstract bool ExportCsvFile(string filePath);

        public int Count
        {
            get { return innerList.Count; }
        }

        public T this[int index]
        {
            get { return innerList[index]; }
            set { innerList[index] = value; }
        }

        public void Add(T p)
        {
            innerList.Add(p);
        }

        public void Clear()
        {
            innerList.Clear();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return innerList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return innerList.GetEnumerator();
        }
    }
}
