namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// 数据到达事件：sender为通讯对象，count为当前可读字节数。
    /// </summary>
    public delegate void DataReceiveEventHandler(ICommunication sender, int count);

    /// <summary>
    /// 通讯对象（串口、蓝牙、GPRS）的公共接口，仿照SerialPort类。DeviceSetting的格式为"端口,波特率"，如"COM1,9600"。
    /// </summary>
    public interface ICommunication
    {
        event DataReceiveEventHandler DataReceived;
        string DeviceSetting { get; set; }
        int SetBufferSize { get; set; }
        string NewLine { get; set; }
        int WriteTimeout { get; set; }
        int ReadTimeout { get; set; }
        bool IsOpen { get; }
        string ConfigPath { get; set; }
        bool Open();
        bool Close();
        int BytesToRead { get; }
        string ReadExisting();
        int Read(byte[] buffer, int offset, int count);
        void Write(byte[] buffer, int offset, int count);
        int Read(ref string str);
        void Write(string text);
        void WriteLine(string text);
        void Clear();
        void SaveConfig(string path);
        void LoadConfig(string path);
        void DiscardInBuffer();
    }

    /// <summary>
    /// 协议解析器标记接口。
    /// </summary>
    public interface IProtocol
    {
    }

    /// <summary>
    /// 协议数据对象。
    /// </summary>
    public interface IDataType
    {
        /// <summary>
        /// 清除所有数据的更新标志。
        /// </summary>
        void Reset();
    }

    /// <summary>
    /// 实时数据：Data为最近的值，GetNew表示它是否为新数据；超过TimeOut秒未更新即不再为新（TimeOut为-1时永不过期）。
    /// </summary>
    public class RealTimeData<T> where T : new()
    {
        public T Data = new T();
        public int TimeOut = -1;
        private bool _getNew;
        private int _updateTick;

        public bool GetNew
        {
            get
            {
                if (_getNew && TimeOut >= 0 && System.Environment.TickCount - _updateTick > TimeOut * 1000)
                    _getNew = false;
                return _getNew;
            }
            set { Update(value); }
        }

        public void Update(bool getNew)
        {
            _getNew = getNew;
            if (getNew) _updateTick = System.Environment.TickCount;
        }
    }

    public enum EncryptMode
    {
        Gps,
        HandledPC,
        HandledPC_TimeLimited
    }

    /// <summary>
    /// CommLibGlobal.CreateSerialPortInstance创建的串口实现。
    /// </summary>
    public enum SerialPortType
    {
        System = 0,
        SDK = 1,
        SDK2 = 2,
        OpenNetCF = 3
    }

    public enum LogType
    {
        once,
        onchanged,
        interval,
        cancel
    }

    public enum BaseType
    {
        RTK,
        RTD,
        RT20
    }

    public enum SatelliteTrackStatus
    {
        Searching,
        Tracking,
        Locked,
        Used
    }

    /// <summary>
    /// 解状态。前几个值与ctlSolutionTypeIndicator的级别一致（0固定、2浮点、3差分、4广域差分、5未知、6单点、7无解、9 PPP）；
    /// 各接收机协议的名称是同一状态的别名。
    /// </summary>
    public enum GpsPositionType
    {
        Fix = 0,
        Fixed = Fix,
        RTK = Fix,
        RTK_Fixed = Fix,
        RTK_FIXED = Fix,
        RTD_FIXED = Fix,
        Float = 2,
        FLOAT = Float,
        RTK_Float = Float,
        RTK_FLOAT = Float,
        RtkFloat = Float,
        FloatRtk = Float,
        RTD = 3,
        DGPS = RTD,
        Dgps = RTD,
        DIFF = RTD,
        DiffGPS = RTD,
        PSRDIFF = RTD,
        PSR = RTD,
        DifferentialPos = RTD,
        WAAS = 4,
        SBAS = WAAS,
        Sbas = WAAS,
        F5 = WAAS,
        Unknown = 5,
        UNKNOWN = Unknown,
        UnknownPos = Unknown,
        Single = 6,
        SINGLE = Single,
        SinglePoint = Single,
        SingleGPS = Single,
        SPP = Single,
        AutonomousPos = Single,
        None = 7,
        NONE = None,
        Invalid = None,
        Disable = None,
        Search = 8,
        PPP = 9,
        Static = 11,
        Estimated = 12,
        Wait = 13,
        Inertial = 14,
        INS = Inertial,
        RAIM_FIXED = 15
    }
}
