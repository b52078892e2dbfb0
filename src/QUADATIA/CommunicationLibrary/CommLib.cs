/*
 * Puts serial communication behind the ICommunication interface. CommLibGlobal holds process-wide
 * settings and uses SerialPortType to pick which serial implementation to build. SystemSerialPort
 * adapts System.IO.Ports.SerialPort to that interface. Set DeviceSetting, or call LoadConfig,
 * before Open, because Open attaches the receive handler to whichever SerialPort instance is
 * current at that moment. Incoming data goes from the port's DataReceived event through
 * InnerDataReceived to subscribers, who get the buffered byte count.
 */
using System;
using QUADATIA.Win32;
using System.IO.Ports;
using QUADATIA.CommunicationLibrary.SerialPorts;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// Static fields are shared by the whole process, so any write is seen by later readers,
    /// including CreateSerialPortInstance.
    /// </summary>
    public sealed class CommLibGlobal
    {
        public static EncryptMode Encrypt;
        public static bool AutoDetect;
        public static bool FakeRMS;
        public static double cx, cy, ch;
        public static SerialPortType SerialPortType;
        public static DateTime RegistedDate;
        public static DateTime EndDay_Old;
        public static bool isDemo_temp;

        internal static DateTime _CopyDate ;
        internal static DateTime _IssuedDate ;
        internal static bool _radioRun;
        /// <summary>
        /// Runs once before the class is first used, and these defaults hold until code overwrites
        /// them; the DateTime fields not set here stay at DateTime.MinValue.
        /// </summary>
        static CommLibGlobal()
        {
            Encrypt = EncryptMode.Gps;
            AutoDetect = true;
            FakeRMS = false;
            cx = cy = ch = 1;
            _radioRun = false;
            SerialPortType = SerialPortType.System;
            
        }

        /// <summary>
        /// Builds a new object on every call, based on the current SerialPortType; a value outside
        /// the four handled cases throws IndexOutOfRangeException, whose message gives the accepted
        /// range 0-3.
        /// </summary>
        public static ICommunication CreateSerialPortInstance()
        {
            switch (SerialPortType)
            {
                case SerialPortType.System:
                    return new SystemSerialPort(); 
                case SerialPortType.SDK:
                    return new SdkSerialPort(); 
                case SerialPortType.SDK2:
                    return new SdkSerialPort2(); 
                case SerialPortType.OpenNetCF:
                    return new OpenNetCFSerialPort(); 
                default:
                    throw new IndexOutOfRangeException("userpara.dat中serialPortType字段的类型只能是0-3");
            } 
        }

        public static ICommunication CreateSocketInstance()
        {
            return new SocketStream();
        }
    }

    /// <summary>
    /// Both fields start at Idle and Data, since those enum members have the value 0.
    /// </summary>
    public class CommTransStatus
    {
        public enum RunStatus
        {
            Idle,
            Reading,
            Writing
        }
        public enum RunMode
        {
            Data,
            Command,
            Closing
        }

        public RunStatus Status;
        public RunMode Mode;
    }

    public class SystemSerialPort : ICommunication
    {
        public SerialPort _innerComm;
        private DataReceiveEventHandler _onDataReceived;
        private string _configPath;

        /// <summary>
        /// RtsEnable raises RTS while the port is open, and a threshold of 1 makes DataReceived
        /// fire as soon as one byte is buffered.
        /// </summary>
        public SystemSerialPort()
        {
            _innerComm = new SerialPort();
            _innerComm.RtsEnable = true;
            _innerComm.ReceivedBytesThreshold = 1;
        }

        public event DataReceiveEventHandler DataReceived
        {
            add { _onDataReceived += value; }
            remove { _onDataReceived -= value; }
        }
        /// <summary>
        /// Takes the form "port,baud": "COM3,9600" sets PortName COM3 and BaudRate 9600. A value
        /// with no comma throws IndexOutOfRangeException, and a non-numeric baud throws
        /// FormatException.
        /// </summary>
        public string DeviceSetting
        {
            get
            {
                return _innerComm.PortName + "," + _innerComm.BaudRate.ToString();
            }
            set
            {
                string[] str = value.Split(",".ToCharArray());
                _innerComm.PortName = str[0];
                _innerComm.BaudRate = int.Parse(str[1]);
            }
        }
        public int SetBufferSize
        {
            get { return _innerComm.ReadBufferSize; }
            set { _innerComm.ReadBufferSize = value; }
        }
        public string NewLine
        {
            get { return _innerComm.NewLine; }
            set { _innerComm.NewLine = value; }
        }
        public int WriteTimeout
        {
            get { return _innerComm.WriteTimeout; }
            set { _innerComm.WriteTimeout = value; }
        }
        public int ReadTimeout
        {
            get { return _innerComm.ReadTimeout; }
            set { _innerComm.ReadTimeout = value; }
        }
        public bool IsOpen
        {
            get { return _innerComm.IsOpen; }
        }
        public string ConfigPath
        {
            get { return _configPath; }
            set { _configPath = value; }
        }
        public bool Open()
        {
            string dev = DeviceSetting;
            try
            {
                _innerComm.Open();
                // Detaching before attaching keeps a repeated Open from registering the handler
                // twice, which would deliver each event twice.
                _innerComm.DataReceived -= InnerDataReceived;
                _innerComm.DataReceived += new SerialDataReceivedEventHandler(InnerDataReceived);
            }
            catch
            {
                // If opening fails, the port object is replaced by a new one with the same name
                // and baud rate, and IsOpen then returns false.
                _innerComm = new SerialPort();
                DeviceSetting = dev;
            }
            return _innerComm.IsOpen;
        }
        /// <summary>
        /// Runs on the thread SerialPort uses for its events, not on the caller's thread.
        /// </summary>
        private void InnerDataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            if (_onDataReceived == null)
                return;
            _onDataReceived(this, BytesToRead);
        }
        public bool Close()
        {
            _innerComm.Close();
            return !_innerComm.IsOpen;
        }
        /// <summary>
        /// Returns 0 for a closed port instead of letting SerialPort.BytesToRead throw.
        /// </summary>
        public int BytesToRead
        {
            get
            {
                if (_innerComm.IsOpen)
                    return _innerComm.BytesToRead;
                else
                    return 0;
            }
        }
        public string ReadExisting()
        {
            return _innerComm.ReadExisting();
        }
        /// <summary>
        /// Any exception, such as a timeout, is reported as 0 bytes read, so a 0 return doesn't
        /// tell failure apart from no data.
        /// </summary>
        public int Read(byte[] buffer, int startPos, int count)
        {
            try
            {
                count = _innerComm.Read(buffer, startPos, count);
            }
            catch
            {
                count = 0;
            }
            return count;
        }
        public void Write(byte[] buffer, int startPos, int count)
        {
            _innerComm.Write(buffer, startPos, count);
        }
        public int Read(ref string strRead)
        {
            strRead = _innerComm.ReadExisting();
            return strRead.Length;
        }
        public void Write(string strSend)
        {
            _innerComm.Write(strSend);
        }
        public void WriteLine(string strSend)
        {
            _innerComm.WriteLine(strSend);
        }
        public void Clear()
        {
            _innerComm.DiscardInBuffer();
            _innerComm.DiscardOutBuffer();
        }

        public void SaveConfig(string path)
        {
            _innerComm.Serial(path);
        }

        /// <summary>
        /// Replaces the whole SerialPort instance, and handlers attached to the old one don't carry
        /// over, so Open must run afterwards to hook InnerDataReceived to the new one.
        /// </summary>
        public void LoadConfig(string path)
        {
            _innerComm = ExtendMethods.Deserial<SerialPort>(path);   
        }

        public void DiscardInBuffer()
        {
            _innerComm.DiscardInBuffer();
        }
    }
}
