/*
 * Wraps an ICommunication link (serial, Bluetooth or GPRS socket) so that incoming bytes go to a
 * protocol parser and to OnData subscribers. Open picks the open routine by comm type, taking it
 * either from its arguments or, with ConnectLastGPS, from a config file read by GetConfig, and
 * then attaches one of two DataReceived handlers. In message mode the handler only collects bytes
 * into _bzBuffer and posts a window message; parsing happens only when Dispatch is called, and the
 * AutoResetEvent MessageEvent stops the handler and Dispatch from using the buffer at the same
 * time. In direct mode the handler reads, parses and raises OnData itself, marking CTS as Reading
 * so that Close can wait for it. Close switches CTS to Closing so the handlers drop data, then
 * shuts the link according to its type.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QUADATIA.Win32;
using System.Threading;
using QUADATIA;
using System.IO;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// 全双工通信类,基于异步消息传输。主要应用于特殊的通信方式来进行双向通信，如：GPRS数据传输等。
    /// </summary>
    /// <typeparam name="ProtocolType">具体的通信协议类型。</typeparam>
    /// <typeparam name="MsgDataType">具体的通信协议类型所使用的消息类型。</typeparam>
    public class Receive<ProtocolType, MsgDataType> : IDisposable
        where ProtocolType : Protocol<MsgDataType>
        where MsgDataType : IDataType, new()
    {
        /// <summary>
        /// Buffer capacity and clear threshold in bytes (6144). Message mode clears _bzBuffer when
        /// it holds more than this before reading; direct mode clears it when it exceeds 80% of
        /// this.
        /// </summary>
        protected const int MAXBLOCK = 1024 * 6;

        /// <summary>
        /// 数据分发事件的事件函数结构。
        /// </summary>
        public delegate void DataDispatched(MsgDataType m, byte[] commData);

        /// <summary>
        /// 通信对象
        /// </summary>
        public ICommunication m_comm;

        /// <summary>
        /// 本类做通信时的具体协议解析器。
        /// </summary>
        protected ProtocolType _mainProtocol;

        /// <summary>
        /// 主通信数据缓冲区。
        /// </summary>
        protected List<byte> _bzBuffer = new List<byte>(MAXBLOCK);

        /// <summary>
        /// 解析器是否已经被使用。
        /// </summary>
        private bool _UsingAnalyzer = true;

        /// <summary>
        /// 数据分发事件。这个事件的事件函数结构请参照 Receive.DataDispatched 的结构。
        /// </summary>
        private DataDispatched _OnData;

        /// <summary>
        /// Handlers that threw InvalidOperationException during RaiseEventOnData are collected here
        /// and unsubscribed after the loop; the list is emptied after each use.
        /// </summary>
        List<DataDispatched> dropEventList = new List<DataDispatched>();

        /// <summary>
        /// 已经定义过的通信方式,默认为串口。
        /// </summary>
        protected GpsCfg.CommType _communicationBy = GpsCfg.CommType.Serial;
        /// <summary>
        /// 字符串，主要针对蓝牙。
		/// </summary>
        public string HpcName = string.Empty;

        /// <summary>
        /// 通信状态
        /// </summary>
        public volatile CommTransStatus CTS = new CommTransStatus();
        /// <summary>
        /// 是否打开
        /// </summary>
        protected bool IsOpened { get; private set; }
        /// <summary>
        /// Chooses which DataReceived handler Open attaches. True means collect-and-post, with
        /// parsing deferred to Dispatch.
        /// </summary>
        bool _IsMessageMode = true;
        /// <summary>
        /// Starts unsignaled, so neither the message handler nor Dispatch can touch _bzBuffer until
        /// Open or the IsMessageMode setter signals it. Each takes it with a 500 ms wait and sets
        /// it again in finally, which makes it a lock around the buffer.
        /// </summary>
        System.Threading.AutoResetEvent MessageEvent = new System.Threading.AutoResetEvent(false);

        /// <summary>
        /// A value of -1 means no window is registered; the message handler then discards incoming
        /// bytes instead of buffering them.
        /// </summary>
        int _MessageHandle = -1;

        /// <summary>
        /// Static fields of a generic class exist once per closed type. The nMessageHandle setter
        /// writes the field of Receive&lt;ProtocolGps, GpsData&gt;, whatever this instance's type
        /// arguments are.
        /// </summary>
        public static int MessageHandle = -1;
        public bool blMessageBigDataMode;
        /// <summary>
        /// When true, both receive handlers and Dispatch return at once; Open resets it to false.
        /// </summary>
        public bool blOverDay;
        /// <summary>
        /// Selects how Open gets its settings: from the config file through GetConfig, or from the
        /// passed arguments. It also selects which family, BTSerialNoUI or BTSerial, opens
        /// Bluetooth links; Close reads it again to pick the matching close call.
        /// </summary>
        public bool ConnectLastGPS;
        /// <summary>
        /// Bluetooth device name read by GetConfig and passed to the no-UI Stollmann and IC open
        /// calls.
        /// </summary>
        private string _btDeviceName = string.Empty;

        /// <summary>
        /// 消息数据分发事件。这个事件的事件函数结构请参照 Receive.DataDispatched 的结构。
        /// 一旦设置了该事件的事件函数，将会触发现有的消息机制，此时使用 VirtualRead 方法是没有意义的。
        /// </summary>
        public event DataDispatched OnData
        {
            // Synchronized on an instance accessor locks this object, so concurrent subscribe and
            // unsubscribe calls run one at a time.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { this._OnData += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { this._OnData -= value; }
        }

        /// <summary>
        /// 消息句柄。
        /// </summary>
        public int nMessageHandle
        {
            get { return _MessageHandle; }
            set
            {
                _MessageHandle = value;
                // Also publishes the handle through the static field, so the two stay in step.
                QUADATIA.CommunicationLibrary.Receive<ProtocolGps, GpsData>.MessageHandle = value;
            }
        }

        /// <summary>
        /// 本类构造器。
        /// </summary>
        /// <param name="comm">一个已经实现接口 ICommunication 的具体通信类。</param>
        /// <param name="mp">本类将会用到的具体协议类。</param>
        public Receive(ICommunication comm, ProtocolType mp)
        {
            // Link defaults. Open sets them again because a failed Open can replace m_comm with a
            // fresh serial instance.
            m_comm = comm;
            m_comm.NewLine = "\r\n";
            m_comm.WriteTimeout = 1000;
            m_comm.ReadTimeout = 3000;
            // The protocol receives this instance's CTS only later, in Open or through the
            // DataAnalyzer setter.
            _mainProtocol = mp;
        }

        /// <summary>
        /// 释放这个类占用的所有资源。
        /// </summary>
        public virtual void Dispose()
        {
            // Disposing goes through Close, including its Bluetooth and GPS power shutdown paths.
            Close();
        }

        /// <summary>
        /// 通信对象
        /// </summary>
        public ICommunication Comm
        {
            get { return m_comm; }
        }

        /// <summary>
        /// 是否消息接收数据模式。
        /// </summary>
        public bool IsMessageMode
        {
            get { return this._IsMessageMode; }
            set
            {
                // The flag is always stored, but handlers are swapped only while the link is open.
                // Otherwise Open applies the flag when it attaches a handler.
                this._IsMessageMode = value;
                if (this.m_comm != null)
                {
                    if (m_comm.IsOpen)
                    {
                        if (IsMessageMode)
                        {
                            // Both handlers are removed before one is added, so repeated sets
                            // never leave duplicate or mixed subscriptions. Removal matches by
                            // target and method, so a new delegate instance removes an existing
                            // one.
                            m_comm.DataReceived -= new DataReceiveEventHandler(m_comm_DataReceiveMessage);
                            m_comm.DataReceived -= new DataReceiveEventHandler(m_comm_DataReceive);
                            m_comm.DataReceived += new DataReceiveEventHandler(m_comm_DataReceiveMessage);
                            // Signals the buffer event so that the message handler and Dispatch
                            // are not left waiting on it after a switch from direct mode.
                            this.MessageEvent.Set();
                        }
                        else
                        {
                            // Direct mode needs no signal, because its handler guards itself with
                            // CTS.Status instead of MessageEvent.
                            m_comm.DataReceived -= new DataReceiveEventHandler(m_comm_DataReceive);
                            m_comm.DataReceived -= new DataReceiveEventHandler(m_comm_DataReceiveMessage);
                            m_comm.DataReceived += new DataReceiveEventHandler(m_comm_DataReceive);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 通信端口。
        /// </summary>
        public int CommPort
        {
            // Every character of Split_s acts as a separator. The first field is the port text,
            // and TrimStart removes any leading characters that occur in COM, not only the exact
            // prefix. int.Parse throws if what remains is not a number.
            get { return int.Parse(this.DeviceSetting.Split(GPSXml.Split_s.ToCharArray())[0].TrimStart(GPSXml.COM.ToCharArray())); }
            set
            {
                // The first field is replaced by COM followed by the new number. Fields 1 to n-2
                // are joined, each with a trailing separator, and the last field is appended, so
                // for three fields tmp becomes field1+sep+field2.
                string[] devSet = this.DeviceSetting.Split(GPSXml.Split_s.ToCharArray());
                devSet[0] = GPSXml.COM + value.ToString();
                string tmp = string.Empty;
                for (int i = 1; i < devSet.Length - 1; i++)
                    tmp = tmp + devSet[i].ToString() + GPSXml.Split_s;
                tmp += devSet[devSet.Length - 1].ToString();
                // The port field and the others are joined with Split_s, the separator the getter
                // and the links split on, so the setting round-trips.
                this.DeviceSetting = string.Format("{0}{1}{2}", devSet[0], GPSXml.Split_s, tmp);
            }
        }

        /// <summary>
        /// 波特率。
        /// </summary>
        public int Baudrate
        {
            // Returns the second field, the rate. A setting with fewer than two fields throws on
            // the index, and a non-numeric field throws in int.Parse.
            get { return int.Parse(this.DeviceSetting.Split(GPSXml.Split_s.ToCharArray())[1]); }
            set
            {
                // Rebuilds every field with the separator after replacing index 1, so the other
                // fields, such as the port, keep their positions.
                string[] devSet = this.DeviceSetting.Split(GPSXml.Split_s.ToCharArray());
                devSet[1] = value.ToString();
                string tmp = string.Empty;
                for (int i = 0; i < devSet.Length - 1; i++)
                    tmp = tmp + devSet[i].ToString() + GPSXml.Split_s;
                DeviceSetting = tmp + devSet[devSet.Length - 1].ToString();
            }
        }
        /// <summary>
        /// 通信字符串。
        /// </summary>
        public string DeviceSetting
        {
            // The setting lives on the link itself and this class keeps no copy, so reads and
            // writes go straight to m_comm.
            get { return this.m_comm.DeviceSetting; }
            set { this.m_comm.DeviceSetting = value; }
        }
        /// <summary>
        /// 解析器
        /// </summary>
        public ProtocolType DataAnalyzer
        {
            get { return _mainProtocol; }
            protected set
            {
                _mainProtocol = value;
                // Gives the parser this instance's status object, so both see the same Mode and
                // Status.
                _mainProtocol.CTS = CTS;
            }
        }
        /// <summary>
        /// 是否使用解析器
        /// </summary>
        public bool UsingAnalyzer
        {
            get { return this._UsingAnalyzer; }
            // Read only by the direct-mode handler. When false, bytes skip the buffer and parser
            // and go straight to OnData; message mode ignores the flag.
            set { this._UsingAnalyzer = value; }
        }
        /// <summary>
        /// 已经打开的通信方式。
        /// </summary>
        public GpsCfg.CommType CommunicationBy
        {
            get { return this._communicationBy; }
            set { this._communicationBy = value; }
        }

        /// <summary>
        /// 消息接收监听器。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="Bytes"></param>
        void m_comm_DataReceiveMessage(ICommunication sender, int Bytes)
        {
            // Each of these checks drops the event without reading: the past-day flag is set, the
            // link is closing, or the link is closed.
            if (blOverDay) return;
            if (CTS.Mode != CommTransStatus.RunMode.Data) return;
            if (!m_comm.IsOpen) return;
            // With no window to notify, input is thrown away instead of piling up in the driver.
            if (nMessageHandle == -1)
            {
                m_comm.DiscardInBuffer();
                return;
            }
            // If Dispatch or another handler call holds the buffer for 500 ms, this call returns
            // and leaves the bytes unread.
            if (!MessageEvent.WaitOne(500, false))
            {
                return;
            }
            // Bounds the buffer when Dispatch is not keeping up: anything over 6144 bytes is
            // dropped before new data is added.
            if (this._bzBuffer.Count > MAXBLOCK)
            {
                this._bzBuffer.Clear();
            }
            try
            {
            // Reads until the driver reports no bytes. The 30 ms pause lets the rest of a burst
            // arrive, so a single posted message follows the whole loop.
            while (m_comm.IsOpen && m_comm.BytesToRead > 0)
            {
                int readBytes = m_comm.BytesToRead;
                byte[] commData = new byte[readBytes];
                m_comm.Read(commData, 0, readBytes);
                // OnData is raised here, before any parsing, so handlers see whatever Msg the last
                // Dispatch left.
                RaiseEventOnData(commData);
                this._bzBuffer.AddRange(commData);
                Thread.Sleep(30);
            }
            // Posts message 1280 to the window in nMessageHandle without waiting for it to be
            // handled. The buffered bytes are parsed only when Dispatch is called.
            QUADATIA.Win32.Win32API.PostMessage(nMessageHandle, 1280, 0, 0);
            }
            finally { MessageEvent.Set(); }
        }
        /// <summary>
        /// 消息解析。
        /// </summary>
        public void Dispatch()
        {
            // Applies the same past-day gate as the receive handlers.
            if (this.blOverDay) return;
            // Takes the buffer lock for at most 500 ms. If the handler still holds it, nothing is
            // parsed and the buffer stays for the next call.
            if (this.MessageEvent.WaitOne(500, false))
            {
                try
                {
                    // The live buffer list is passed, not a copy. SearchOne and Analyze run in the
                    // same order as in the direct-mode handler.
                    this._mainProtocol.SearchOne(this._bzBuffer);
                    this._mainProtocol.Analyze();
                }
                catch (Exception err)
                {
                    // A parse failure is appended with a timestamp to System.log under the program
                    // directory. The buffer is then cleared so the same bytes are not parsed
                    // again.
                    QUADATIA_IO.AppendStringToFile(QUADATIA_IO.CurrentPath + @"\System\System.log",
                        System.DateTime.Now.ToString() + " 网络数据接收失败：" + err.Message + "\r\n" + err.StackTrace + "\r\n");
                    this._bzBuffer.Clear();
                }
                finally { MessageEvent.Set(); }
            }
        }

        /// <summary>
        /// 数据监听器。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="Bytes"></param>
        void m_comm_DataReceive(ICommunication sender, int Bytes)
        {
            // Re-entry guard: an event arriving while an earlier call is still reading returns at
            // once. The finally below resets Status so the next event is handled.
            if (CTS.Status == CommTransStatus.RunStatus.Reading) return;
            // Close sets Mode to Closing and then waits on Status, so this check keeps new reads
            // from starting during shutdown.
            if (CTS.Mode != CommTransStatus.RunMode.Data) return;
            if (blOverDay) return;
            if (!m_comm.IsOpen) return;
            try
            {
                // Marked as Reading before touching the link; Close spins on this flag until
                // finally clears it.
                CTS.Status = CommTransStatus.RunStatus.Reading;
                // Reads only what the driver reports at this moment; bytes that arrive later come
                // with a later event.
                int readBytes = m_comm.BytesToRead;
                byte[] commData = new byte[readBytes];
                m_comm.Read(commData, 0, readBytes);
                if (this._UsingAnalyzer)
                {
                    // Clears once the buffer exceeds 80% of MAXBLOCK, i.e. more than 4915 bytes
                    // (4915.2), before appending.
                    if (this._bzBuffer.Count > MAXBLOCK * 0.8) this._bzBuffer.Clear();
                    this._bzBuffer.AddRange(commData);
                    this._mainProtocol.SearchOne(this._bzBuffer);
                    this._mainProtocol.Analyze();
                }
                // Raised after parsing, so handlers get the Msg updated from this chunk together
                // with the raw bytes.
                RaiseEventOnData(commData);
                commData = null;
            }
            catch (Exception err)
            {
                // Logged without a timestamp, and unlike in Dispatch the buffer is kept.
                QUADATIA_IO.AppendStringToFile(QUADATIA_IO.CurrentPath + @"\System\System.log",
                    "网络数据接收失败：" + err.Message + "\r\n" + err.StackTrace + "\r\n");
            }
            finally { CTS.Status = CommTransStatus.RunStatus.Idle; }
        }
        /// <summary>
        /// 清除事件。
        /// 由于该对象是作为多线程对象，如果有多线程的线程事件应注意线程阻塞，必要的情况应清楚事件。
        /// </summary>
        public void ClearAllEventHandler()
        {
            //清除事件
            if (this._OnData == null) return;
            // Walks a snapshot of the invocation list and removes each entry, leaving _OnData
            // null.
            DataDispatched DataHandler;
            Delegate[] dels;
            dels = this._OnData.GetInvocationList();
            for (int i = 0; i < dels.Length; i++)
            {
                DataHandler = (DataDispatched)dels[i];
                this._OnData -= DataHandler;
            }
        }

        /// <summary>
        /// 触发接收数据事件。
        /// </summary>
        /// <param name="commData"></param>
        protected void RaiseEventOnData(byte[] commData)
        {
            if (this._OnData != null)
            {
                // Each handler is called on its own, so one that throws InvalidOperationException
                // does not stop the rest. Any other exception leaves this method and reaches the
                // caller's catch.
                Delegate[] Dels = this._OnData.GetInvocationList();
                DataDispatched DataHandler;
                for (int i = 0; i < Dels.Length; i++)
                {
                    DataHandler = (DataDispatched)Dels[i];
                    // Handlers receive the parser's current Msg plus the raw chunk just read.
                    try { DataHandler(this._mainProtocol.Msg, commData); }
                    catch (InvalidOperationException) { dropEventList.Add(DataHandler); }
                }
                // Handlers that threw are unsubscribed after the loop and are not called again.
                if (dropEventList.Count != 0)
                {
                    foreach (DataDispatched handler in dropEventList)
                    {
                        this._OnData -= handler;
                    }
                    dropEventList.Clear();
                }
            }
        }
        /// <summary>
        /// 从本机配置文件中获取配置信息。
        /// </summary>
        /// <returns></returns>
        public bool GetConfig()
        {
            // Takes the CodeBase of the running assembly and cuts it after the last backslash to
            // get its directory, where the config file is looked for.
            string l_Path = System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase;
            //获取当前程序的路径
            l_Path = l_Path.Substring(0, l_Path.LastIndexOf('\\') + 1);
            if (System.IO.File.Exists(l_Path + GPSXml.CFGFILENAME))
            {
                using (StreamReader vpStreamReader = new StreamReader(l_Path + GPSXml.CFGFILENAME))
                {
                    // The first line names the comm type and must match one of four GPSXml
                    // constants exactly. Any other value, or a missing file, returns false and
                    // leaves the settings unchanged.
                    string cmd = vpStreamReader.ReadLine();
                    string tail = "";
                    if (cmd == GPSXml.CommType_Serial_Q_Inner)
                    {
                        CommunicationBy = GpsCfg.CommType.Serial_Q_Inner;
                        // For serial types the second line is the rate and the third the port.
                        // They are stored as port+separator+rate, the order that CommPort and
                        // Baudrate read.
                        tail = vpStreamReader.ReadLine();
                        DeviceSetting = vpStreamReader.ReadLine() + GPSXml.Split_s + tail;
                        return true;
                    }
                    else if (cmd == GPSXml.CommType_Serial)
                    {
                        CommunicationBy = GpsCfg.CommType.Serial;
                        tail = vpStreamReader.ReadLine();
                        DeviceSetting = vpStreamReader.ReadLine() + GPSXml.Split_s + tail;
                        return true;
                    }
                    else if (cmd == GPSXml.CommType_BlueTooth_Stollmann)
                    {
                        CommunicationBy = GpsCfg.CommType.BlueTooth_Stollmann;
                        _btDeviceName = vpStreamReader.ReadLine();
                        // For Bluetooth types line 2 is the device name and the file holds no rate,
                        // so the link keeps its own.
                        DeviceSetting = vpStreamReader.ReadLine() + GPSXml.Split_s + Baudrate;
                        return true;
                    }
                    else if (cmd == GPSXml.CommType_BlueTooth_IC)
                    {
                        CommunicationBy = GpsCfg.CommType.BlueTooth_IC;
                        _btDeviceName = vpStreamReader.ReadLine();
                        // Baudrate is read from the current setting before that setting is
                        // replaced, so the link must already hold at least two fields.
                        DeviceSetting = vpStreamReader.ReadLine() + GPSXml.Split_s + Baudrate;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// 打开指定通信方式。
        /// </summary>
        /// <returns>如果成功打开指定的通信方式，则返回 true；否则返回 false。</returns>
        public virtual bool Open(Form parent, EventHandler preOpen)
        {
            // Closing first means reopening with the stored setting and type starts from a closed
            // link.
            Close();
            return Open(parent, preOpen, DeviceSetting, CommunicationBy);
        }

        /// <summary>
        /// Returns whether the link ended up open. A link that fails to open is closed, and the
        /// parser is reset in either case.
        /// </summary>
        public virtual bool Open(Form parent, EventHandler preOpen, string setting, GpsCfg.CommType ct)
        {
            // Clears the past-day gate so receiving resumes after a reopen.
            this.blOverDay = false;
            m_comm.NewLine = "\r\n";
            m_comm.WriteTimeout = 1000;
            m_comm.ReadTimeout = 3000;
            // The parser must share CTS before any handler runs, so that it sees the same Mode and
            // Status.
            DataAnalyzer.CTS = this.CTS;
            try
            {
                IsOpened = false; //方便失败退出到catch{}时判断状态用，否则有可能会始终为true
                DeviceSetting = setting;
                CommunicationBy = ct;
                // Each handler is removed twice, which clears up to two earlier subscriptions of
                // each before one is added below.
                m_comm.DataReceived -= new DataReceiveEventHandler(m_comm_DataReceive);
                m_comm.DataReceived -= new DataReceiveEventHandler(m_comm_DataReceive);
                m_comm.DataReceived -= new DataReceiveEventHandler(m_comm_DataReceiveMessage);
                m_comm.DataReceived -= new DataReceiveEventHandler(m_comm_DataReceiveMessage);
                if (ConnectLastGPS)//如果允许选择最近使用过的列表，则直接打开最近使用的
                {
                    // With ConnectLastGPS the setting and ct arguments are overwritten by the
                    // config file. A missing or unrecognised file closes the link and fails.
                    if (!GetConfig())
                    {
                        Close();
                        return false;
                    }
                    // Switches on the type read from the file. GetConfig sets only the two serial
                    // types and the Stollmann and IC Bluetooth types.
                    switch (CommunicationBy)
                    {
                        case GpsCfg.CommType.BlueTooth_Stollmann:
                            IsOpened = BTSerialNoUI.Open_STM_BT(m_comm, CTS, _btDeviceName);
                            break;
                        case GpsCfg.CommType.BlueTooth_CF:
                            IsOpened = BTSerialNoUI.Open_CF(m_comm);
                            break;
                        case GpsCfg.CommType.BlueTooth_IC:
                            IsOpened = BTSerialNoUI.Open_IC(m_comm, CTS, _btDeviceName);
                            break;
                        case GpsCfg.CommType.BlueTooth_Q5:
                            IsOpened = BTSerialNoUI.Open_Q5(m_comm, CTS);
                            break;
                        case GpsCfg.CommType.Serial:
                        case GpsCfg.CommType.Serial_Q_Inner:
                            // On Windows CE with the iHand18B device type, GPS power is switched
                            // on first if it is off; Close switches it off again.
                            if (Environment.OSVersion.Platform == PlatformID.WinCE)
                            {
                                if (ZCore.Instance.QSeriesType == ZCore.QType.iHand18B)
                                {
                                    if (!ZCore.GetGPSPowerState())
                                    {
                                        ZCore.OpenGPS();
                                    }
                                }
                            }
                            // The no-UI path reuses a link that is already open, while the path
                            // below calls Open unconditionally.
                            if (!m_comm.IsOpen)
                                m_comm.Open();
                            IsOpened = m_comm.IsOpen;
                            break;
                        case GpsCfg.CommType.GPRS:
                            DataAnalyzer.CommunicationBy = GpsCfg.CommType.GPRS;
                            // The cast requires m_comm to be a SocketStream for GPRS; any other
                            // type raises InvalidCastException, which lands in the catch below.
                            IsOpened = ((SocketStream)m_comm).OpenNoUI();
                            break;
                    }
                }
                else
                {
                    // Without ConnectLastGPS the passed type decides, and Bluetooth links go
                    // through the BTSerial open calls, which take no device name.
                    switch (ct)
                    {
                        case GpsCfg.CommType.BlueTooth_Stollmann:
                            IsOpened = BTSerial.Open_STM_BT(m_comm, CTS);
                            break;
                        case GpsCfg.CommType.BlueTooth_CF:
                            IsOpened = BTSerial.Open_CF(m_comm);
                            break;
                        case GpsCfg.CommType.BlueTooth_IC:
                            IsOpened = BTSerial.Open_IC(m_comm, CTS);
                            break;
                        case GpsCfg.CommType.BlueTooth_Q5:
                            IsOpened = BTSerial.Open_Q5(m_comm, CTS);
                            break;
                        case GpsCfg.CommType.Serial:
                        case GpsCfg.CommType.Serial_Q_Inner:
                            if (Environment.OSVersion.Platform == PlatformID.WinCE)
                            {
                                if (ZCore.Instance.QSeriesType == ZCore.QType.iHand18B)
                                {
                                    if (!ZCore.GetGPSPowerState())
                                    {
                                        ZCore.OpenGPS();
                                    }
                                }
                            }
                            m_comm.Open();
                            IsOpened = m_comm.IsOpen;
                            break;
                        case GpsCfg.CommType.GPRS:
                            DataAnalyzer.CommunicationBy = GpsCfg.CommType.GPRS;
                            ((SocketStream)m_comm).m_parent = parent;
                            ((SocketStream)m_comm).m_preOpen = preOpen;
                            // The parent form and callback set above are handed to the socket
                            // before Open, and Open's result becomes the open state.
                            IsOpened = m_comm.Open();
                            break;
                    }
                }
                // Types not covered by the switch leave IsOpened false and take the Close branch.
                if (IsOpened)
                {
                    if (IsMessageMode)
                    {
                        m_comm.DataReceived += new DataReceiveEventHandler(m_comm_DataReceiveMessage);
                        // Signals the buffer event so the first message-mode event and Dispatch
                        // can take it.
                        this.MessageEvent.Set();
                    }
                    else
                    {
                        m_comm.DataReceived += new DataReceiveEventHandler(m_comm_DataReceive);
                    }
                }
                else
                {
                    Close();
                }
                // The Msg reset and Initialize run whether or not the link opened.
                _mainProtocol.Msg.Reset();
                _mainProtocol.Initialize();
            }
            catch (Exception err)
            {
                // Any exception shows a message box and replaces m_comm with a new serial
                // instance. The previous link object, its handlers and its setting are no longer
                // used by this class.
                System.Windows.Forms.MessageBox.Show(err.Message);
                m_comm = CommLibGlobal.CreateSerialPortInstance();
                IsOpened = false;
            }
            return IsOpened;
        }

        /// <summary>
        /// 关闭当前通信方式。
        /// 如果程序为多线程，需修改该代码中Application.DoEvents()部分。
        /// </summary>
        /// <returns></returns>
        public virtual bool Close()
        {
            // A link that is not open is not closed, but Msg is still reset below.
            if (m_comm.IsOpen)
            {
                // Closing makes both receive handlers return without reading. The loop then pumps
                // the UI message queue until any direct-mode read in progress sets Status back to
                // Idle.
                CTS.Mode = CommTransStatus.RunMode.Closing;
                while (CTS.Status == CommTransStatus.RunStatus.Reading)
                {
                    Application.DoEvents();//如果该代码不是放置在主线程中则需屏蔽或修改该行
                }
                switch (CommunicationBy)
                {
                    case GpsCfg.CommType.Serial_Q_Inner:
                    case GpsCfg.CommType.Serial:
                        // Mirrors Open: on Windows CE with the iHand18B device type, GPS power is
                        // turned off before the port closes.
                        if (Environment.OSVersion.Platform == PlatformID.WinCE)
                        {
                            if (ZCore.Instance.QSeriesType == ZCore.QType.iHand18B)
                            {
                                if (ZCore.GetGPSPowerState())
                                {
                                    ZCore.CloseGPS();
                                }
                            }
                        }
                        m_comm.Close();
                        break;
                    case GpsCfg.CommType.BlueTooth_CF:
                    case GpsCfg.CommType.BlueTooth_IC:
                        m_comm.Close();
                        break;
                    // The Stollmann and Q5 Bluetooth types need their family-specific close call
                    // before the link itself is closed.
                    case GpsCfg.CommType.BlueTooth_Stollmann:
                        // Closed through the family that opened it, as for Q5 below.
                        if (ConnectLastGPS)
                        {
                            BTSerialNoUI.Close_STM_BT(m_comm, CTS);
                        }
                        else
                        {
                            BTSerial.Close_STM_BT(m_comm, CTS);
                        }
                        m_comm.Close();
                        break;
                    case GpsCfg.CommType.BlueTooth_Q5:
                        {
                            if (ConnectLastGPS)
                            {
                                BTSerialNoUI.Close_Q5();
                            }
                            else
                            {
                                BTSerial.Close_Q5();
                            }
                            m_comm.Close();
                            break;
                        }
                    case GpsCfg.CommType.GPRS:
                        {
                            // GPRS closes the link first and then calls BTSerial.CloseGPRS.
                            m_comm.Close();
                            BTSerial.CloseGPRS();
                            break;
                        }
                    default:
                        m_comm.Close();
                        break;
                }
                // Mode goes back to Data so the handlers accept input after the next Open.
                CTS.Mode = CommTransStatus.RunMode.Data;
            }
            _mainProtocol.Msg.Reset();
            // Returns whether the link is still open, so false means it closed.
            IsOpened = m_comm.IsOpen;
            return IsOpened;
        }

        /// <summary>
        /// Converts text with Trans.ParseDouble, mapping null, empty and unparsable text to 0.0
        /// instead of throwing.
        /// </summary>
        double ToDouble(string text)
        {
            if ((((text == null) || (text == string.Empty))))
            {
                return 0.0;
            }
            try
            {
                return Trans.ParseDouble(text);
            }
            catch
            {
                return 0.0;
            }
        }

    }
}
