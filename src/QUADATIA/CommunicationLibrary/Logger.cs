namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// 日志：写入程序目录下Log文件夹中以记录器名命名的文件。
    /// </summary>
    public class Logger
    {
        public static readonly Logger Instance = new Logger("System");
        private readonly string _name;

        private Logger(string name)
        {
            _name = name;
        }

        public Logger GetLogger(string name)
        {
            return new Logger(name);
        }

        public void Error(string text)
        {
            QUADATIA_IO.AppendStringToFile(Env.HomeDir + @"Log\" + _name + ".log", text);
        }

        public static void Write(string text)
        {
            Instance.Error(System.DateTime.Now.ToString() + " " + text + "\r\n");
        }
    }

    /// <summary>
    /// 程序环境。
    /// </summary>
    public static class Env
    {
        /// <summary>
        /// 程序所在目录，以目录分隔符结尾。
        /// </summary>
        public static string HomeDir
        {
            get { return QUADATIA_IO.CurrentPath; }
        }
    }
}

namespace QUADATIA.Win32
{
    public static class Constant
    {
        /// <summary>
        /// 基准站ID的默认值（ASCII）。
        /// </summary>
        public static readonly byte[] BaseID = System.Text.Encoding.ASCII.GetBytes("0000");
    }
}
