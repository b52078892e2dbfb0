namespace QUADATIA.CommunicationLibrary.Win32Serial
{
    /// <summary>
    /// 设备串口：即MySerialPort，以SdkSerialPort所用的形式（整数波特率、InputLen、CommEvent事件）提供。
    /// </summary>
    public class Port : MySerialPort
    {
        public delegate void CommEvent();

        public Port(string portName)
            : base(portName, 19200)
        {
        }

        public new int BaudRate
        {
            get { return (int)base.BaudRate; }
            set { base.BaudRate = (uint)value; }
        }

        /// <summary>
        /// 输入缓冲区大小，即ReadBufferSize。
        /// </summary>
        public uint InputLen
        {
            get { return ReadBufferSize; }
            set { ReadBufferSize = value; }
        }

        public new event CommEvent DataReceived
        {
            add { base.DataReceived += new SerialDataReceivedEventHandler(value); }
            remove { base.DataReceived -= new SerialDataReceivedEventHandler(value); }
        }

        /// <summary>
        /// 写操作是同步完成的，输出缓冲区中没有待发的数据。
        /// </summary>
        public void DiscardOutBuffer()
        {
        }
    }
}
