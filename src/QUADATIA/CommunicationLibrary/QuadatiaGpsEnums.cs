namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// 接收机工作模式（设置指令中的字节值）。
    /// </summary>
    public enum WorkMode
    {
        BaseStation = 0,
        RoverStation = 1,
        StaticStation = 2
    }

    /// <summary>
    /// 数据链（设置指令中的字节值）。
    /// </summary>
    public enum DataLinKMode
    {
        InnerUHF = 0,
        OuterDataLink = 1,
        GPRS = 2,
        HandleInternet = 3,
        ThirdGeneration = 4
    }

    /// <summary>
    /// 接收机主板（版本回复中的字节值）。
    /// </summary>
    public enum GPSBordType
    {
        NovAtel = 0,
        Trimble = 1,
        Javad = 2,
        CSI = 3,
        CMC = 4,
        MB500 = 5,
        AsteRx_mc = 6,
        UNICORE = 7
    }

    /// <summary>
    /// 模块回复的状态字节：1表示没有该模块。
    /// </summary>
    public enum BRCReturnStatus
    {
        SUCCESS = 0,
        NO_MODUEL = 1
    }

    /// <summary>
    /// IRTK语音（设置回复中的字节值）。
    /// </summary>
    public enum IRTKVoiceType
    {
        Chinese = 0,
        English = 1
    }
}
