/*
 * Connects to a GPRS gateway over TCP and exposes it through the ICommunication read/write
 * interface. Open shows a settings dialog, takes the socket and gateway settings the dialog
 * produces, and starts a background thread that polls the socket and raises DataReceived with the
 * number of bytes waiting; handlers then pull the bytes with Read or ReadExisting. If nothing
 * arrives for 50 seconds, the poll thread hands off to a chain of threads that drops the socket,
 * reconnects, registers and verifies the user with the gateway, and starts a fresh poll thread.
 * All of these threads and Close share m_socket and the three thread fields; Close aborts the
 * threads before it shuts the socket.
 */
using System;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Xml.Serialization;
using System.Net.Sockets;
using System.Threading;
using System.Collections.Generic;
using QUADATIA.CommunicationLibrary.Properties;
using QUADATIA.Win32;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// 套接字类
    /// </summary>
    public class SocketStream : ICommunication
    {
        /// <summary>
        /// The connected gateway socket. ShutdownSocket sets it to null, and after that IsOpen
        /// reports false and BytesToRead reports 0, because their catch blocks swallow the
        /// resulting exception.
        /// </summary>
        private Socket m_socket;
        private EndPoint endPoint;
        /// <summary>
        /// Together, strIP, strPort, m_strUserID and m_strPassWord are the four values that
        /// DeviceSetting packs into one string. BlinkSocket reads the first two to connect, and
        /// RegisterGprs and verifyUser read the last two.
        /// </summary>
        private string strIP = string.Empty;
        private string strPort = string.Empty;
        private string m_strUserID = string.Empty;
        private string m_strPassWord = string.Empty;

        /// <summary>
        /// The parameterless Open passes m_parent and m_preOpen on to Open(Form, EventHandler).
        /// </summary>
        public Form m_parent = null;
        public EventHandler m_preOpen = null;

        /// <summary>
        /// ReceiveData sets isReceive to false when its 50-second silence timeout expires.
        /// CheckConnect then shuts the old socket down before it reconnects.
        /// </summary>
        private bool isReceive = true;
        private List<byte> list_bytevalue = new List<byte>(8192);
        /// <summary>
        /// m_gprs_thread runs the ReceiveData poll loop, m_checkConnect_thread runs
        /// CloseCheckConnect, and m_receiveData_thread runs ReconnectThread, whatever the field
        /// names suggest.
        /// </summary>
        private Thread m_gprs_thread;
        private Thread m_receiveData_thread;
        private Thread m_checkConnect_thread;
        private int m_int_SetBufferSize;
        private int m_int_WriteTimeout;
        private int m_int_ReadTimeout;
        private string m_str_ConfigPath;

        /// <summary>
        /// 打开连接规定服务器程序。
        /// </summary>
        /// <returns></returns>
        public bool OpenNoUI()
        {
            return false;
        }

        /// <summary>
        /// 打开socket网关的gprs网络
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="preOpen"></param>
        /// <returns></returns>
        public bool Open(Form parent, EventHandler preOpen)
        {
            // The dialog receives the current DeviceSetting string, so it starts from the last
            // address, port, user and password that were set or loaded.
            FrmGPRSSet frm = new FrmGPRSSet(parent, DeviceSetting);

            if (preOpen != null)
            {
                // preOpen is called with the dialog as sender before the dialog is shown, so the
                // caller can adjust the dialog first.
                preOpen(frm, new EventArgs());
            }

            if (frm.ShowDialog() == DialogResult.OK)
            {
                // On OK, this object takes over the socket and endpoint the dialog produced and
                // copies back the settings the user entered. Then the poll thread starts on that
                // socket.
                this.m_socket = frm.socket;
                this.endPoint = frm.endPoint;
                this.strIP = frm.IPString;
                this.strPort = frm.PortString;
                this.m_strUserID = frm.UserIDString;
                this.m_strPassWord = frm.PassWordString;
                m_gprs_thread = new Thread(new ThreadStart(ReceiveData));
                m_gprs_thread.IsBackground = true;
                m_gprs_thread.Start();

                return true;
            }

            return false;
        }

        #region ICommunication Interface
        /// <summary>
        /// 数据接收处理事件
        /// </summary>
        public event DataReceiveEventHandler DataReceived;

        /// <summary>
        /// 设备设置，用于界面设置和属性设置
        /// </summary>
        public string DeviceSetting
        {
            get
            {
                // The seven pieces give IP + S + port + S + user + S + password, where S is
                // GPSXml.Split_s. The setter below reverses this.
                string[] strShow = new string[7];

                strShow[0] = strIP;
                strShow[1] = GPSXml.Split_s;
                strShow[2] = strPort;
                strShow[3] = GPSXml.Split_s;
                strShow[4] = m_strUserID;
                strShow[5] = GPSXml.Split_s;
                strShow[6] = m_strPassWord;
                return string.Concat(strShow);
            }
            set
            {
                // The value is split on any of the characters of GPSXml.Split_s. Fewer than four
                // pieces throws IndexOutOfRangeException, and any pieces after the fourth are
                // ignored.
                string[] strShow = value.Split(GPSXml.Split_s.ToCharArray());
                strIP = strShow[0];
                strPort = strShow[1];
                m_strUserID = strShow[2];
                m_strPassWord = strShow[3];
            }
        }

        /// <summary>
        /// 发送与接收数据缓冲区大小
        /// </summary>
        public int SetBufferSize
        {
            get
            {
                return m_int_SetBufferSize;
            }
            set
            {
                m_int_SetBufferSize = value;
            }
        }

        /// <summary>
        /// 设置换行符，默认"\r\n"
        /// </summary>
        public string NewLine
        {
            // This always returns CRLF and the setter keeps nothing, so WriteLine always ends a
            // line with "\r\n".
            get { return "\r\n"; }
            set { }
        }

        /// <summary>
        /// 发送数据的超时设置
        /// </summary>
        public int WriteTimeout
        {
            get
            {
                return m_int_WriteTimeout;
            }
            set
            {
                m_int_WriteTimeout = value;
            }
        }

        /// <summary>
        /// 接收数据的超时设置
        /// </summary>
        public int ReadTimeout
        {
            get
            {
                return m_int_ReadTimeout;
            }
            set
            {
                m_int_ReadTimeout = value;
            }
        }

        /// <summary>
        /// 获取一个值指示是否打开设备。
        /// </summary>
        public bool IsOpen
        {
            get
            {
                try
                {
                    // A null socket (for example after ShutdownSocket) throws here, and the catch
                    // turns that into false.
                    return m_socket.Connected;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 配置文件路径
        /// </summary>
        public string ConfigPath
        {
            get
            {
                return m_str_ConfigPath;
            }
            set
            {
                m_str_ConfigPath = value;
            }
        }

        /// <summary>
        /// 打开连接规定服务器程序。
        /// </summary>
        /// <returns></returns>
        public bool Open()
        {
            return Open(m_parent, m_preOpen);
        }

        /// <summary>
        /// 关闭引用的服务。
        /// </summary>
        /// <returns></returns>
        public bool Close()
        {
            // The WinCE path also hangs up the RAS dial-up connection. Both paths stop the same
            // threads and shut the socket.
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                return CloseCE();
            }
            else
            {
                return ClosePC();
            }
        }

        /// <summary>
        /// 关闭引用的服务。
        /// </summary>
        /// <returns></returns>
        public bool ClosePC()
        {
            try
            {
                // Each Abort/Join pair sits in its own try, so a failure stopping one thread does
                // not keep the others, or the socket shutdown, from running.
                if (m_gprs_thread != null)
                {
                    m_gprs_thread.Abort();
                    m_gprs_thread.Join();
                }
            }
            catch { }

            try
            {
                if (m_receiveData_thread != null)
                {
                    m_receiveData_thread.Abort();
                    m_receiveData_thread.Join();
                }
            }
            catch { }

            try
            {
                if (m_checkConnect_thread != null)
                {
                    m_checkConnect_thread.Abort();
                    m_checkConnect_thread.Join();
                }
            }
            catch { }

            // The socket is shut only after every thread that could touch it has been stopped.
            ShutdownSocket();
            return true;
        }

        /// <summary>
        /// 关闭引用的服务。
        /// </summary>
        /// <returns></returns>
        public bool CloseCE()
        {
            try
            {
                if (m_gprs_thread != null)
                {
                    m_gprs_thread.Abort();
                    m_gprs_thread.Join();
                }
            }
            catch { }

            try
            {
                if (m_receiveData_thread != null)
                {
                    m_receiveData_thread.Abort();
                    m_receiveData_thread.Join();
                }
            }
            catch { }

            try
            {
                if (m_checkConnect_thread != null)
                {
                    m_checkConnect_thread.Abort();
                    m_checkConnect_thread.Join();
                }
            }
            catch { }

            ShutdownSocket();

            // Unlike ClosePC, this ends the dial-up link that the GPRS connection runs over once
            // the socket is gone.
            RasManager.Instance.HangUp();

            return true;
        }

        /// <summary>
        /// 获取接收缓冲区中可读取的字节数。
        /// </summary>
        public int BytesToRead
        {
            get
            {
                try
                {
                    // Available is the number of bytes already received and waiting to be read.
                    // With a null or closed socket the exception becomes 0.
                    return m_socket.Available;
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// 接收缓冲区的读取
        /// </summary>
        /// <returns></returns>
        public string ReadExisting()
        {
            string result = string.Empty;
            Read(ref result);
            return result;
        }

        /// <summary>
        /// 从socket输入缓冲区读取一些字节并将那些字节写入字节数组中指定的偏移量处。
        /// </summary>
        /// <param name="buffer">将字节放到的指定缓冲区偏移量。</param>
        /// <param name="startPos">buffer 中开始写入的从零开始的字节偏移量。</param>
        /// <param name="count">写入的最大字节数。</param>
        /// <returns>读取的字节数。</returns>
        public int Read(byte[] buffer, int startPos, int count)
        {
            try
            {
                // Socket errors, and a null socket, come back as 0 bytes read. The caller cannot
                // tell these apart from a read that found no data.
                return m_socket.Receive(buffer, startPos, count, SocketFlags.None);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 从socket的输出缓冲区写入指定的数据。
        /// </summary>
        /// <param name="startPos">buffer 中开始复制到输出缓冲区的从零开始的字节偏移量。</param>
        /// <param name="buffer">字符数组，包含要写入端口的输出缓冲区的数据。 </param>
        /// <param name="count">要写的字节数。</param>
        public void Write(byte[] buffer, int startPos, int count)
        {
            try
            {
                // Send failures are swallowed, so the caller gets no sign that the write failed.
                m_socket.Send(buffer, startPos, count, SocketFlags.None);
            }
            catch { }
        }

        /// <summary>
        /// 读取接收缓冲区中的数据
        /// </summary>
        /// <returns></returns>
        public int Read(ref string strRead)
        {
            // The buffer is sized to the bytes waiting right now, so one call returns at most that
            // much. Data that arrives later waits for the next call.
            byte[] byt_RecData = new byte[this.BytesToRead];

            try
            {
                int retLength = m_socket.Receive(byt_RecData);

                // ASCII decoding turns any byte above 127 into '?'.
                strRead = Encoding.ASCII.GetString(byt_RecData, 0, retLength);

                return retLength;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 写入数据到socket的输出缓冲区
        /// </summary>
        /// <param name="strSend">要写的字符串</param>
        public void Write(string strSend)
        {
            try
            {
                // ASCII encoding sends any non-ASCII character as '?'.
                m_socket.Send(Encoding.ASCII.GetBytes(strSend));
            }
            catch { }
        }

        /// <summary>
        /// 写入字符串到socket的输出缓冲区
        /// </summary>
        /// <param name="strSend">要写的字符串</param>
        public void WriteLine(string strSend)
        {
            Write(strSend + this.NewLine);
        }

        /// <summary>
        /// 清除接收缓冲区信息
        /// </summary>
        public void Clear()
        {
            // The waiting bytes are read and then thrown away.
            this.ReadExisting();
        }

        /// <summary>
        /// 保存配置
        /// </summary>
        /// <param name="path"></param>
        public void SaveConfig(string path)
        {
            // The settings are the gateway's address, port, user and password (DeviceSetting); the
            // socket itself is made by the connection dialog and cannot be stored.
            DeviceSetting.Serial<string>(path);
        }

        /// <summary>
        /// 加载配置
        /// </summary>
        /// <param name="path"></param>
        public void LoadConfig(string path)
        {
            // A missing file leaves the settings as they are.
            DeviceSetting = ExtendMethods.Deserial<string>(path) ?? DeviceSetting;
        }

        /// <summary>
        /// 丢弃接收缓冲区的数据
        /// </summary>
        public void DiscardInBuffer() { }
        #endregion

        #region private method
        /// <summary>
        /// 数据接收线程
        /// </summary>
        private void ReceiveData()
        {
            try
            {
                // interval holds the tick count of the last time data was seen. It is reset
                // whenever bytes are waiting.
                int interval = Environment.TickCount;

                #region 数据监听
                while (true)
                {
                    // For example, if the last data came at tick 1,000,000 and none has come
                    // since, this fires once TickCount passes 1,050,000.
                    if (Environment.TickCount - interval > 50000) //超时50秒重新连接
                    {
                        // Marking the link as not receiving makes CheckConnect shut the old socket
                        // before it reconnects.
                        isReceive = false;

                        try
                        {
                            if (m_checkConnect_thread != null)
                            {
                                m_checkConnect_thread.Abort();
                                m_checkConnect_thread.Join();
                            }
                        }
                        catch { }

                        // Recovery runs on a new thread because CloseCheckConnect aborts and joins
                        // m_gprs_thread, which is the thread running this loop. After starting it,
                        // this loop breaks and the thread ends.
                        m_checkConnect_thread = new Thread(new ThreadStart(CloseCheckConnect));
                        m_checkConnect_thread.IsBackground = true;
                        m_checkConnect_thread.Start();

                        break;
                    }

                    int count = m_socket.Available;

                    if (DataReceived != null && count > 0)
                    {
                        // Handlers get the byte count, not the bytes. They must read the data
                        // themselves through Read or ReadExisting, from this poll thread.
                        DataReceived(this, m_socket.Available);
                    }

                    if (count > 0)
                    {
                        interval = Environment.TickCount;
                    }
                    else
                    {
                        // While the line is quiet the socket is polled every 100 ms. While data
                        // keeps arriving the loop polls again at once.
                        Thread.Sleep(100);
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception, for example from a null or closed socket, ends the poll loop
                // silently without starting a reconnect.
                ex.ToString();
            }
        }

        /// <summary>
        /// 结束接收线程并启动重连线程
        /// </summary>
        private void CloseCheckConnect()
        {
            try
            {
                // This waits for the ReceiveData loop that started this thread to finish leaving,
                // so two poll loops never run at once.
                if (m_gprs_thread != null)
                {
                    m_gprs_thread.Abort();
                    m_gprs_thread.Join();
                }
            }
            catch { }

            try
            {
                if (m_receiveData_thread != null)
                {
                    m_receiveData_thread.Abort();
                    m_receiveData_thread.Join();
                }
            }
            catch { }

            // The reconnect runs on m_receiveData_thread. That lets Close and a later timeout find
            // it and abort it.
            m_receiveData_thread = new Thread(new ThreadStart(ReconnectThread));
            m_receiveData_thread.IsBackground = true;
            m_receiveData_thread.Start();
        }

        /// <summary>
        /// 重连线程，失败时提示并通知关闭连接
        /// </summary>
        private void ReconnectThread()
        {
            if (!CheckConnect())
            {
                // When reconnecting fails, the user is told, and message 1283 is posted to the
                // receiving window so it can react to the dropped connection.
                MessageBox.Show(Resources.Msg_ConnectBreak);
                Win32API.PostMessage(Receive<ProtocolGps, GpsData>.MessageHandle, 1283, 0, 0);
            }
        }

        #region socket
        /// <summary>
        /// 检测连接
        /// </summary>
        private bool CheckConnect()
        {
            if (!isReceive)
            {
                // If the old socket is already null, ShutdownSocket returns false and no reconnect
                // is tried.
                if (!ShutdownSocket())
                {
                    return false;
                }
            }

            return ConnectGateway();
        }

        /// <summary>
        /// 连接网关，注册并验证用户，成功后启动数据接收线程
        /// </summary>
        /// <returns></returns>
        private bool ConnectGateway()
        {
            bool connected = false;
            int times = 0;

            // With times starting at 0 and the test times <= 3, up to four attempts are made. Each
            // attempt is preceded by a 1-second sleep, so a gateway that stays down costs at least
            // four seconds.
            while (!connected && times <= 3)
            {
                Thread.Sleep(1000);
                connected = BlinkSocket();
                times++;
            }

            if (!connected)
            {
                return false;
            }

            // The order is fixed: connect, then register the user ID, then verify the password.
            // Each step needs the previous one to have succeeded on the same socket.
            if (!RegisterGprs(m_strUserID))
            {
                return false;
            }

            if (!verifyUser(m_strUserID, m_strPassWord))
            {
                return false;
            }

            if (m_gprs_thread != null)
            {
                // The new poll thread is stored in m_gprs_thread, so Close and CloseCheckConnect
                // can reach it.
                m_gprs_thread.Abort();
            }

            m_gprs_thread = new Thread(new ThreadStart(ReceiveData));
            m_gprs_thread.IsBackground = true;
            m_gprs_thread.Start();

            return true;
        }

        /// <summary>
        /// 创建socket连接
        /// </summary>
        /// <returns></returns>
        private bool BlinkSocket()
        {
            try
            {
                IPAddress ip;

                // An address that starts with Resources.DeviceNamehttp, compared after
                // upper-casing, is resolved through DNS and the first address returned is used.
                // Anything else must be a literal IP address.
                if (strIP.ToUpper().StartsWith(Resources.DeviceNamehttp))
                {
                    IPHostEntry host = Dns.GetHostEntry(strIP);

                    if (host.AddressList.Length <= 0)
                        return false;

                    ip = host.AddressList[0];
                }
                else
                {
                    ip = IPAddress.Parse(strIP);
                }

                // Only SocketException becomes false. Format errors from IPAddress.Parse or
                // int.Parse on a bad address or port reach the caller.
                endPoint = new IPEndPoint(ip, int.Parse(strPort));

                // A new IPv4 TCP socket replaces m_socket on every attempt.
                m_socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                m_socket.Connect(endPoint);

                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>
        /// 发注册信息到GPRS网关
        /// </summary>
        /// <returns></returns>
        private bool RegisterGprs(string userID)
        {
            // The registration body is 41 bytes. The user ID goes in from offset 27 and is cut to
            // 9 bytes, so an 11-character ID keeps only its first 9 bytes at offsets 27 to 35.
            byte[] _byteHead = new byte[41];

            _byteHead[25] = 0;	//清零

            byte[] _user = Encoding.Default.GetBytes(userID);

            Array.Copy(_user, 0, _byteHead, 27, _user.Length > 9 ? 9 : _user.Length);

            byte[] sendmsg = ProtocolQuadatiaGps.ConstructCommand(Resources.DeviceNamesocket, _byteHead);	//用默认的ANSI编码，组织网关协议数据

            try
            {
                m_socket.Send(sendmsg);
            }
            catch (SocketException e)
            {
                MessageBox.Show(e.Message + e.ErrorCode.ToString());
                return false;
            }

            // The gateway has 10 seconds to reply. Bytes gathered across polls go into a local
            // buffer that is separate from the field of the same name.
            int stime = Environment.TickCount;

            List<byte> list_bytevalue = new List<byte>(64);

            while ((Environment.TickCount - stime) <= 10000)
            {
                int received = m_socket.Available;

                if (received <= 0)
                    continue;

                byte[] bytTemp = new byte[received];

                m_socket.Receive(bytTemp);

                list_bytevalue.AddRange(bytTemp);

                bytTemp = null;	//释放，可回收

                for (int i = 0; i < list_bytevalue.Count; i++)
                {
                    // A reply header needs 7 bytes from position i. That covers the "$$NR" marker
                    // at i to i+3 and a status byte at i+6.
                    if (list_bytevalue.Count - i < 7)
                        break;
                    if (list_bytevalue[i] == '$')
                    {
                        if (list_bytevalue[i + 1] == '$')
                        {
                            if (list_bytevalue[i + 2] == 'N')
                            {
                                if (list_bytevalue[i + 3] == 'R')
                                {
                                    // For example, the bytes '$','$','N','R',x,y,0 mean
                                    // registration succeeded. The same marker with a non-zero
                                    // status byte means it failed.
                                    if (list_bytevalue[i + 6] == 0)	//收到成功注册信息
                                        return true;
                                    else
                                        return false;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 发送用户验证信息
        /// </summary>
        /// <returns></returns>
        private bool verifyUser(string userID, string password)
        {
            // The verification body is 42 bytes: the user ID at offsets 1 to 9, cut to 9 bytes,
            // followed by the MD5 string of the password from offset 10.
            byte[] msg = new byte[42];

            byte[] user = Encoding.Default.GetBytes(userID);
            Array.Copy(user, 0, msg, 1, user.Length > 9 ? 9 : user.Length);

            byte[] phone = Encoding.Default.GetBytes(FrmGPRSSet.StrToMD5(password));
            Array.Copy(phone, 0, msg, 10, phone.Length);

            byte[] sendmsg = ProtocolQuadatiaGps.ConstructCommand(Resources.DeviceNamecmd, msg);

            try
            {
                this.m_socket.Send(sendmsg);
            }
            catch (SocketException e)
            {
                MessageBox.Show(e.Message + e.ErrorCode.ToString());
                return false;
            }

            int begin = Environment.TickCount;

            List<byte> list_bytevalue = new List<byte>(512);

            // The gateway has 12 seconds to answer. The reply is scanned the same way as in
            // RegisterGprs.
            while ((Environment.TickCount - begin) <= 12000)
            {
                int received = m_socket.Available;

                if (received <= 0)
                    continue;

                byte[] bytTemp = new byte[received];

                m_socket.Receive(bytTemp);

                list_bytevalue.AddRange(bytTemp);

                bytTemp = null;	//释放，可回收

                for (int i = 0; i < list_bytevalue.Count; i++)
                {
                    if (list_bytevalue.Count - i < 7)
                        break;

                    if (list_bytevalue[i] == '$')
                        if (list_bytevalue[i + 1] == '$')
                            if (list_bytevalue[i + 2] == 'N')
                                if (list_bytevalue[i + 3] == 'L')
                                    if (list_bytevalue[i + 6] == 0)//收到成功验证信息
                                    {
                                        return true;
                                    }
                                    else
                                        return false;
                }
            }

            return false;
        }

        /// <summary>
        /// 接收socket数据
        /// </summary>
        /// <param name="bytData"></param>
        /// <returns></returns>
        public bool ReceiveGprsData(ref byte[] bytData)
        {
            try
            {
                // The caller's array decides how many bytes can be read. Only SocketException is
                // caught; a null socket throws to the caller.
                m_socket.Receive(bytData);
                return true;
            }
            catch (SocketException ex)
            {
                MessageBox.Show(Resources.DeviceNamecmd + ":\n" + ex.Message);
                // On a socket error the caller's array is replaced with a new zeroed 8-byte array,
                // so the caller must not reuse the reference it passed in.
                bytData = new byte[8];
                return false;
            }
        }

        /// <summary>
        /// 关闭socket连接
        /// </summary>
        /// <returns></returns>
        private bool ShutdownSocket()
        {
            try
            {
                try
                {
                    // Shutdown fails with a SocketException when the socket is not connected. That
                    // is ignored so that Close still releases the socket.
                    m_socket.Shutdown(SocketShutdown.Both);
                }
                catch (SocketException) { }

                m_socket.Close();

                m_socket = null;
                return true;
            }
            catch
            {
                // A null socket ends up here, and false tells CheckConnect not to try
                // reconnecting.
                m_socket = null;
                return false;
            }
        }
        #endregion
        #endregion
    }
}
