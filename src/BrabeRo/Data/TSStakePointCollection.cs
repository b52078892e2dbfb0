/*
 * Stores stake points in a line-based text file whose first line is a header made of fileIDString,
 * "V", the version number and a semicolon, followed by one line per point. SaveFile rewrites the
 * whole file from the list, AppendFile adds a single line, and LoadFile reads the header's version
 * and passes it to TSStakePoint.TryParse for each later line. ImportCsvFile and ExportCsvFile use
 * the same header with an extra title line after it. The name indexer returns the last point with
 * a matching name, and the code-and-order indexer returns every match.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using QUADATIA.Data;

namespace BrabeRo.Data
{
    /// <summary>
    /// 站点采集点集合
    /// </summary>
    public class TSStakePointCollection : HDPointCollection<TSStakePoint>
    {
        /// <summary>
        /// 扩展名
        /// </summary>
        public override string ExtName
        {
            get { return "gcd"; }
        }

        /// <summary>
        /// 默认文件名
        /// </summary>
        public override string DefaultFileName
        {
            get { return "DefaultFileName" + ExtName; }
        }

        /// <summary>
        /// 版本号
        /// </summary>
        public int Version
        {
            get { return version; }
            // The version is written into the header by SaveFile and ExportCsvFile; loading never
            // changes it, because the version read from a file is kept in a local variable.
            set { version = value; }
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        /// <returns>是否成功</returns>
        public override bool SaveFile()
        {
            StreamWriter sw = File.CreateText(FileFullPath);
            // With version 2 the header is fileIDString followed by "V2;", which is the shape the
            // regex in LoadFile and ImportCsvFile expects.
            sw.WriteLine(fileIDString + "V" + version.ToString() + ";");
            foreach (TSStakePoint p in this)
            {
                sw.WriteLine(p.ToString());
            }
            sw.Close();
            return true;
        }

        /// <summary>
        /// 读取文件
        /// </summary>
        /// <returns>是否成功</returns>
        public override bool LoadFile()
        {
            if (!File.Exists(FileFullPath))
            {
                // Writes a file from the current contents so the path exists afterwards, but the
                // call still reports false.
                SaveFile();
                return false;
            }
            StreamReader sr = null;
            try
            {
                sr = File.OpenText(FileFullPath);
                // An empty file returns false and leaves the current points untouched.
                if (sr.Peek() == -1) { sr.Close(); return false; }
                string line = sr.ReadLine();
                // fileIDString is inserted into the pattern as it is, and Match can find the
                // header anywhere in the line.
                Match m = Regex.Match(line, fileIDString + @"V(?<Version>[0-9]+);");
                int tmpVersion = 0;
                if (m.Success)
                {
                    // Each row is parsed by the file's own version, not by this collection's
                    // version.
                    tmpVersion = int.Parse(m.Groups["Version"].Value);
                }
                else
                {
                    sr.Close(); 
                    return false;
                }
                // Clearing happens only after a valid header, so a file with a bad header keeps
                // the old points in memory.
                Clear();
                TSStakePoint p;
                while (sr.Peek() != -1)
                {
                    line = sr.ReadLine();
                    // Lines that TryParse rejects are skipped without any error.
                    if (TSStakePoint.TryParse(tmpVersion, line, out p))
                    {
                        Add(p);
                    }
                }
            }
            catch
            {
                // Any exception gives false, and the points added before it stay in the list
                // because Clear has already run.
                return false;
            }
            finally
            {
                if (sr != null) sr.Close();
            }
            return true;
        }

        /// <summary>
        /// 追加文件
        /// </summary>
        /// <param name="p">点</param>
        /// <returns>是否成功</returns>
        public override bool AppendFile(TSStakePoint p)
        {
            // The header is left as it is, and the point is written only to the file, not added to
            // this collection.
            StreamWriter sw = File.AppendText(FileFullPath);                   //获得资料文件流
            sw.WriteLine(p.ToString());
            sw.Close();
            return true;
        }

        /// <summary>
        /// 导入CSV文件
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns>是否成功</returns>
        public override bool ImportCsvFile(string filePath)
        {
            StreamReader sr = null;
            try
            {
                sr = File.OpenText(filePath);
                if (sr.Peek() == -1) { sr.Close(); return false; }
                string line = sr.ReadLine();
                Match m = Regex.Match(line, fileIDString + @"V(?<Version>[0-9]+);");
                int tmpVersion = 0;
                if (m.Success)
                {
                    tmpVersion = int.Parse(m.Groups["Version"].Value);
                }
                else
                {
                    sr.Close();
                    return false;
                }
                // Clearing comes after the header check, as in LoadFile, so a file without the
                // header leaves the collection unchanged.
                Clear();
                // The second line is the column title written by ExportCsvFile.
                sr.ReadLine();
                TSStakePoint p;
                while (sr.Peek() != -1)
                {
                    line = sr.ReadLine();
                    // CSV rows go through the same TryParse as file lines, so what ToCsvString
                    // writes must be readable by it.
                    if (TSStakePoint.TryParse(tmpVersion, line, out p))
                    {
                        Add(p);
                    }
                }
            }
            catch
            {
                return false;
            }
            finally
            {
                if (sr != null) sr.Close();
            }
            return true;
        }

        /// <summary>
        /// 导出CSV文件
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns>是否成功</returns>
        public override bool ExportCsvFile(string filePath)
        {
            StreamWriter sw = File.CreateText(filePath);
            
            // This is the same header as SaveFile, so ImportCsvFile accepts the exported file.
            sw.WriteLine(fileIDString + "V{0};", version);
            // ImportCsvFile reads and discards this title line.
            sw.WriteLine(QUADATIA.Properties.Resources.Txt_TSStake_Title);

            foreach (var item in this)
            {
                sw.WriteLine(item.ToCsvString());
            }
            sw.Close();
            return true; 
        }

        /// <summary>
        /// 按名称索引
        /// </summary>
        /// <param name="ptName">点名</param>
        /// <returns>点</returns>
        public TSStakePoint this[string ptName]
        {
            get
            {
                // Scanning from the end means the most recently added point wins when names
                // repeat, and null is returned when none match.
                for (int i = Count - 1; i >= 0; i--)
                {
                    if (this[i].PointName == ptName) return this[i];
                }
                return null;
            }
            set
            {
                // Only the last matching point is replaced, and an unknown name adds nothing.
                for (int i = Count - 1; i >= 0; i--)
                {
                    if (this[i].PointName == ptName)
                    {
                        this[i] = value;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 按组号和排序索引
        /// </summary>
        /// <param name="code">组号</param>
        /// <param name="order">排序</param>
        /// <returns>满足条件的点数组</returns>
        public TSStakePoint[] this[string code, string order]
        {
            get
            {
                // Matches come back in list order as a new array, which is empty when nothing
                // matches.
                return innerList.FindAll(c => c.Code == code && c.Order == order).ToArray();
            }
        }
    }
}
