using System;
using System.IO;

namespace QUADATIA
{
    /// <summary>
    /// 程序目录与日志文件的读写。
    /// </summary>
    public static class QUADATIA_IO
    {
        /// <summary>
        /// 程序所在目录，以目录分隔符结尾。
        /// </summary>
        public static string CurrentPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;

        /// <summary>
        /// 在文件末尾追加文本，目录不存在时先创建；写日志失败不影响调用者。
        /// </summary>
        public static void AppendStringToFile(string path, string text)
        {
            try
            {
                path = path.Replace('\\', Path.DirectorySeparatorChar);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.AppendAllText(path, text);
            }
            catch (Exception)
            {
            }
        }
    }
}
