namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// 通讯设置字符串与最近连接文件的约定。DeviceSetting为"端口" + Split_s + "波特率"；
    /// 最近连接文件即连接设置窗体写在程序目录下的HPCDevice.cfg（第一行连接方式，第二行波特率，第三行端口）。
    /// </summary>
    public static class GPSXml
    {
        public const string Split_s = ",";
        public const string COM = "COM";
        public const string CFGFILENAME = "HPCDevice.cfg";
        public static readonly string CommType_Serial = StringTable.Get(1130);
        public static readonly string CommType_Serial_Q_Inner = StringTable.Get(1136);
        public static readonly string CommType_BlueTooth_Stollmann = GpsCfg.CommType.BlueTooth_Stollmann.ToString();
        // 蓝牙搜索窗体写最近连接文件时的首行。
        public static readonly string CommType_BlueTooth_IC = StringTable.Get(1160);
    }
}
