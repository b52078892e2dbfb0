namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// 测深仪通讯用到的字符串：提示文字、换行和设备的应答字符ESC。
    /// </summary>
    public class ComStrings
    {
        private static readonly ComStrings instance = new ComStrings();

        public static ComStrings Instance()
        {
            return instance;
        }

        public string PortNotConfigured = "The sounder's port is not configured.";
        public string InvalidData = "A 360 command takes two data bytes.";
        public string Crlf = "\r\n";
        public string Esc = "\x1B";
    }
}
