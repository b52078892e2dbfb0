/*
 * Base for protocol classes that pair a data object with a communication link and exchange
 * commands over it. Each SendCommand overload first sets CTS.Mode to Command and waits through
 * WaitCommSingel for any read in progress to end. It then, on each try, discards pending input,
 * sends the command and polls the link, collecting replies until an expected answer appears, the
 * tries run out or Running turns false. Reads and writes go through wrapper methods that do
 * nothing on a closed link. Parsing of incoming data is left to derived classes, which override
 * the empty virtual hooks.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.IO.Ports;
using System.Threading;

namespace QUADATIA.CommunicationLibrary
{
    public abstract class Protocol<Data> : IProtocol where Data : IDataType, new()
    {
        protected Data _msg;    //协议数据对象，由指定的协议类来解析并保存
        protected ICommunication _comm; //通讯对象
        /// <summary>
        /// Both constructors set this to Serial whatever link they are given; only the
        /// CommunicationBy setter changes it afterwards.
        /// </summary>
        protected GpsCfg.CommType _communicationBy;

        /// <summary>
        /// SendCommand sets Mode to Command while it works. WaitCommSingel reads Status and treats
        /// Reading as a sign that the link is busy.
        /// </summary>
        public CommTransStatus CTS;    //当前传输状态
        /// <summary>
        /// Static, so one flag is shared by all instances with the same Data type. Each SendCommand
        /// sets it to true when it starts. Setting it to false from another thread ends the current
        /// retry and wait loops after the poll in progress.
        /// </summary>
        public static bool Running;

        //预存常用正则表达式
        private static Match _noMatch = Match.Empty;

        /// <summary>
        /// Only msg is checked; the link is stored as given and used directly by every read and
        /// write.
        /// </summary>
        public Protocol(Data msg, ICommunication comm)
        {
            _communicationBy = GpsCfg.CommType.Serial;

            if (msg == null)
                throw new NullReferenceException("协议数据对话不能为null。");

            _msg = msg;
            _comm = comm;
        }

        /// <summary>
        /// The SerialPort object itself is not stored. A new link object is created and configured
        /// from the port's name and baud rate.
        /// </summary>
        public Protocol(Data msg, SerialPort comm)
        {
            _communicationBy = GpsCfg.CommType.Serial;

            if (msg == null)
                throw new NullReferenceException("协议数据对话不能为null。");

            _msg = msg;
            // Only the port name and baud rate are taken from the SerialPort, joined as
            // "name,baud", for example "COM1,9600"; other port settings are not carried over. The
            // link is of the kind CommLibGlobal.SerialPortType chooses.
            _comm = CommLibGlobal.CreateSerialPortInstance();
            _comm.DeviceSetting = comm.PortName + "," + comm.BaudRate.ToString();
        }

        #region Properties

        public Data Msg
        {
            get { return _msg; }
        }

        public ICommunication Comm
        {
            get { return _comm; }
        }

        public GpsCfg.CommType CommunicationBy
        {
            get { return _communicationBy; }
            set { _communicationBy = value; }
        }

        #endregion

        #region Virtual Targets

        /// <summary>
        /// Initialize, SearchOne and Analyze do nothing here unless a derived protocol overrides
        /// them.
        /// </summary>
        public virtual void Initialize()
        {
        }

        /// <summary>
        /// 解析缓冲区中的一个完整数据，缓冲区array[0,count)范围内为新数据,假设调用此方
        /// 法时已经至少满足search到了一个数据描述符，
        /// 但可能存在不完整数据，议保存初数据的startIndex和endIndex，
        /// 以便下次再次调用此方法
        /// </summary>
        public virtual void SearchOne(List<byte> buf)
        {
        }

        /// <summary>
        /// Msg已被赋值后调用此方法
        /// </summary>
        public virtual void Analyze()
        {
        }

        #endregion

        #region Command transfer
        //下面是发收指令的相关方法

        public bool SendCommand(string command, string ack1, int TryTime, int TimeOut, ref int ackFindIndex)
        {
            // The short overloads wrap their answers in a list, so ackFindIndex reports ack1 as 0,
            // ack2 as 1 and ack3 as 2.
            List<string> ack = new List<string>();
            ack.Add(ack1);
            return SendCommand(command, ack, TryTime, TimeOut, ref ackFindIndex);
        }

        public bool SendCommand(string command, string ack1, string ack2, int TryTime,
            int TimeOut, ref int ackFindIndex)
        {
            List<string> ack = new List<string>();
            ack.Add(ack1);
            ack.Add(ack2);
            return SendCommand(command, ack, TryTime, TimeOut, ref ackFindIndex);
        }

        public bool SendCommand(string command, string ack1, string ack2, string ack3, int TryTime,
            int TimeOut, ref int ackFindIndex)
        {
            List<string> ack = new List<string>();
            ack.Add(ack1);
            ack.Add(ack2);
            ack.Add(ack3);
            return SendCommand(command, ack, TryTime, TimeOut, ref ackFindIndex);
        }

        /// <summary>
        /// 发送一条指令并等待响应
        /// </summary>
        /// <param name="TryTime">重发次数</param>
        /// <param name="TimeOut">每次重发的最大等待响应时间，单位毫秒，取值范围(0-1000)</param>
        /// <returns>是否通讯成功</returns>
        public bool SendCommand(string command, List<string> ack, int TryTime,
            int TimeOut, ref int ackFindIndex)
        {
            // The previous mode is restored only when the link never frees. Once sending starts,
            // the method always leaves Mode at Data.
            CommTransStatus.RunMode ctsMode = CTS.Mode;
            CTS.Mode = CommTransStatus.RunMode.Command;
            // Waits up to 500 ms for a read in progress to end; if the link is still Reading,
            // nothing is sent and the previous mode is put back.
            if (WaitCommSingel(500) == false)
            {
                CTS.Mode = ctsMode;
                return false;
            }
            ackFindIndex = -1;      //预设为不成功
            StringBuilder buf = new StringBuilder(2048);       //数据缓冲区
            // Resetting the flag here clears any stop request made before this call.
            Running = true;
            //发送指定次数指令
            for (int j = 0; j < TryTime && Running && ackFindIndex == -1; ++j)
            {
                // A closed link ends the tries at once, and the method returns false.
                if (!_comm.IsOpen)
                    break;
                _comm.DiscardInBuffer();
                this.WriteLine(command);

                //等待指定时间，此间不停接收并检查数据
                int timeout = Environment.TickCount;
                // Subtracting Environment.TickCount values stays correct when the counter wraps,
                // as long as the interval is under about 24.8 days.
                while (Environment.TickCount - timeout < TimeOut && Running && ackFindIndex == -1)
                {
                    //接收数据，确保尽量截取完整的一组数据
                    int start = Environment.TickCount;
                    // Polls every 10 ms for up to 50 ms until bytes arrive, so that each read
                    // tends to take a fuller chunk of the reply.
                    while (_comm.BytesToRead <= 0 && Environment.TickCount - start < 50)
                    {
                        Thread.Sleep(10);
                    }
                    int totalLength = _comm.BytesToRead;
                    if (totalLength > 0)
                    {
                        buf.Append(this.ReadExisting());
                        // The answers are checked in list order against all text received so far,
                        // so the lowest list index wins. Example: with answers {"OK","ERROR"} and
                        // received text "ERROR..OK", ackFindIndex becomes 0.
                        for (int i = 0; i < ack.Count; i++)     //查找响应字符串
                        {
                            if (buf.ToString().IndexOf(ack[i]) != -1)
                            {
                                ackFindIndex = i;
                                break;
                            }
                        }
                    }
                }
            }
            CTS.Mode = CommTransStatus.RunMode.Data;
            return ackFindIndex != -1;
        }

        /// <summary>
        /// Returns the first match of ackPattern in all text received so far, or _noMatch after
        /// TryTime tries of TimeOut ms each (by default 2 tries of 1000 ms). The buffer carries
        /// over between tries.
        /// </summary>
        public Match SendCommand(string command, string ackPattern, RegexOptions regexOption, int TryTime = 2,
            int TimeOut = 1000)
        {
            StringBuilder buf = new StringBuilder(2048);       //数据缓冲区
            Running = true;
            Match ackMatch = _noMatch;
            CommTransStatus.RunMode ctsMode = this.CTS.Mode;
            this.CTS.Mode = CommTransStatus.RunMode.Command;
            if (this.WaitCommSingel(500) == false)
            {
                this.CTS.Mode = ctsMode;
                return _noMatch;
            }
            //发送指定次数指令
            for (int j = 0; j < TryTime && Running; j++)
            {
                if (!this._comm.IsOpen)
                    break;
                this._comm.DiscardInBuffer();
                this.WriteLine(command);

                //等待指定时间，此间不停接收并检查数据
                int timeout = Environment.TickCount;
                while (Environment.TickCount - timeout < TimeOut && Running)
                {
                    //接收数据，确保尽量截取完整的一组数据
                    int start = Environment.TickCount;
                    while (this._comm.BytesToRead <= 0 && Environment.TickCount - start < 50)
                    {
                        Thread.Sleep(10);
                    }
                    int totalLength = this._comm.BytesToRead;
                    if (totalLength > 0)
                    {
                        buf.Append(this.ReadExisting());
                        ackMatch = Regex.Match(buf.ToString(), ackPattern, regexOption);
                        if (ackMatch.Success)
                        {
                            // On success, Mode goes to Data before returning, not back to the mode
                            // saved above.
                            this.CTS.Mode = CommTransStatus.RunMode.Data;
                            return ackMatch;
                        }
                    }
                }
            }
            this.CTS.Mode = CommTransStatus.RunMode.Data;
            return _noMatch;
        }

        /// <summary>
        /// The byte overloads report the position of the matching answer in the same way: ack1 is
        /// 0, ack2 is 1 and ack3 is 2.
        /// </summary>
        public bool SendCommand(byte[] command, byte[] ack1, int TryTime, int TimeOut, ref int ackFindIndex)
        {
            List<byte[]> ack = new List<byte[]>();
            ack.Add(ack1);
            return SendCommand(command, ack, TryTime, TimeOut, ref ackFindIndex);
        }

        public bool SendCommand(byte[] command, byte[] ack1, byte[] ack2, int TryTime,
            int TimeOut, ref int ackFindIndex)
        {
            List<byte[]> ack = new List<byte[]>();
            ack.Add(ack1);
            ack.Add(ack2);
            return SendCommand(command, ack, TryTime, TimeOut, ref ackFindIndex);
        }

        public bool SendCommand(byte[] command, byte[] ack1, byte[] ack2, byte[] ack3, int TryTime,
            int TimeOut, ref int ackFindIndex)
        {
            List<byte[]> ack = new List<byte[]>();
            ack.Add(ack1);
            ack.Add(ack2);
            ack.Add(ack3);
            return SendCommand(command, ack, TryTime, TimeOut, ref ackFindIndex);
        }

        public bool SendCommand(byte[] command, List<byte[]> ack, int TryTime,
           int TimeOut, ref int ackFindIndex)
        {
            CommTransStatus.RunMode ctsMode = this.CTS.Mode;
            this.CTS.Mode = CommTransStatus.RunMode.Command;
            if (WaitCommSingel(500) == false)
            {
                this.CTS.Mode = ctsMode;
                return false;
            }
            ackFindIndex = -1;      //预设为不成功
            List<byte> buf = new List<byte>(2048);
            Running = true;
            //发送指定次数指令
            for (int j = 0; j < TryTime && Running && ackFindIndex == -1; ++j)
            {
                if (!_comm.IsOpen)
                    break;
                // Unlike the text overloads, bytes are cleared on each try, so only data received
                // after the latest send is searched.
                buf.Clear();
                _comm.DiscardInBuffer();
                this.Write(command, 0, command.Length);

                //等待指定时间，此间不停接收并检查数据
                int timeout = Environment.TickCount;
                while (Environment.TickCount - timeout < TimeOut && Running && ackFindIndex == -1)
                {
                    //接收数据，确保尽量截取完整的一组数据
                    int start = Environment.TickCount;
                    while (_comm.BytesToRead <= 0 && Environment.TickCount - start < 50 && ackFindIndex == -1)
                    {
                        Thread.Sleep(10);
                    }
                    int totalLength = _comm.BytesToRead;
                    if (totalLength > 0)
                    {
                        // Reads the count reported waiting and appends it; the whole buffer is
                        // then searched again from offset 0.
                        byte[] readbuf = new byte[totalLength];
                        Read(readbuf, 0, totalLength);
                        buf.AddRange(readbuf);
                        // Each offset in the buffer is tried as the start of every expected byte
                        // sequence in turn; a reply too long for the bytes left is passed over.
                        for (int i = 0; i < buf.Count; i++)
                        {
                            // The earliest offset wins over list order, and at the same offset the
                            // lower list index wins. Example: received {0x06,0x41} with answers
                            // {0x41} finds nothing at offset 0 and a match at offset 1, giving
                            // ackFindIndex 0.
                            for (int k = 0; k < ack.Count; k++)
                            {
                                if (buf.Count - i < ack[k].Length)
                                {
                                    continue;
                                }
                                bool bval = true;
                                for (int cp = 0; cp < ack[k].Length; cp++)
                                {
                                    if (buf[i + cp] != ack[k][cp])
                                    {
                                        bval = false;
                                        break;
                                    }
                                }
                                if (bval)
                                {
                                    // Returns at the first match without finishing the scan or the
                                    // wait.
                                    ackFindIndex = k;
                                    CTS.Mode = CommTransStatus.RunMode.Data;
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            CTS.Mode = CommTransStatus.RunMode.Data;
            return false;
        }

        /// <summary>
        /// 从通讯主动等待协议对象释放通讯资源
        /// </summary>
        /// <param name="timeout">等待释放通讯资源最长等待时间，单位：毫秒</param>
        /// <returns>是否已经成功得到了通讯资源（true时可以收发数据）</returns>
        public bool WaitCommSingel(int timeout)
        {
            // Polls every 10 ms while Status is Reading. A timeout of 0 gives a single check, and
            // the final test counts a status that left Reading on the last poll.
            int start = Environment.TickCount;
            while (CTS.Status == CommTransStatus.RunStatus.Reading)
            {
                if (Environment.TickCount - start >= timeout)
                    break;
                Thread.Sleep(10);
            }
            if (CTS.Status == CommTransStatus.RunStatus.Reading)
                return false;
            return true;
        }

        #endregion

        #region ICommunication delegate methods

        //这里做了一个转义，现有_comm的类都是仿照SerialPort类实现，
        //如果新建的类ICommunication的特定实现不是仿照SerialPort类来做
        //那么这里必须根据具体实现从ReadExisting基类方法做调整

        public string ReadExisting()
        {
            // A closed link yields an empty string, so the send loops simply find nothing to
            // match.
            string readBytes = string.Empty;
            if (_comm.IsOpen)
            {
                readBytes = _comm.ReadExisting();
            }
            return readBytes;
        }

        public int Read(byte[] buf, int offset, int count)
        {
            // A closed link yields 0 and leaves buf untouched.
            int readlen = 0;
            if (_comm.IsOpen)
            {
                readlen = _comm.Read(buf, offset, count);
            }
            return readlen;
        }

        #endregion

        #region Stream Write

        public void Write(byte[] data, int start, int len)
        {
            // On a closed link nothing is sent. Exceptions from the link are caught and dropped,
            // so a failed write shows up only as a missing reply in SendCommand.
            if (_comm.IsOpen == false)
                return;
            try
            {
                _comm.Write(data, start, len);
            }
            catch
            { }
        }

        public void Write(string text)
        {
            if (_comm.IsOpen == false)
                return;
            try
            {
                _comm.Write(text);
            }
            catch
            { }
        }

        /// <summary>
        /// Sends a bare CRLF first, then the text with CRLF, as two writes. Example: "AT" goes out
        /// as "\r\n" followed by "AT\r\n". Derived classes may override this framing.
        /// </summary>
        public virtual void WriteLine(string text)
        {
            Write("\r\n");
            Write(text + "\r\n");
        }

        #endregion

        #region Tools

        public double MyParse(string field)
        {
            // Null or empty input gives 0.0 without calling the parser; any other text, including
            // whitespace, is passed on to Trans.ParseDouble.
            if (field == null || field == string.Empty)
            {
                return 0.0;
            }
            return Trans.ParseDouble(field);
        }

        /// <summary>
        /// True only for ASCII '0'-'9', 'A'-'F' and 'a'-'f'. Example: 'b' (0x62) fails the first
        /// two range tests and passes the third.
        /// </summary>
        protected static bool IsHexChar(byte b)
        {
            if ((b < '0') || (b > '9'))
            {
                if ((b < 'A') || (b > 'F'))
                {
                    if ((b < 'a') || (b > 'f'))
                    {
                        return false;
                    }
                    else
                    {
                        return b <= 'f';
                    }
                }
                else
                {
                    return b <= 'F';
                }
            }
            else
            {
                return true;
            }
        }

        #endregion
    }
}
