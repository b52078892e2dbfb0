/*
 * Reads depth soundings from a byte stream using the frame layout of a SeaProtocol. Each SearchOne
 * call scans the caller's buffer for frames that start with the protocol head. For each frame it
 * reads one or two ASCII depth fields, scales them by DeepPar and sets the validity flag on the
 * shared message. It then removes the consumed bytes so that only unread data remains.
 */
namespace QUADATIA.CommunicationLibrary {
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Windows.Forms;

    public class ProtocolSea : Protocol<SeaData> {
        private SeaProtocol  m_SP = null;
        /// <summary>
        /// Set once SP is found null, so later SearchOne calls return at once instead of throwing
        /// again.
        /// </summary>
        private bool isInitError;

        public ProtocolSea(ICommunication comm)
            : base(new SeaData(), comm)
        {
        }

        /// <summary>
        /// 水深字段的文本，按十进制数读取；不是数字时为0。
        /// </summary>
        private double MyParse(string s)
        {
            return Trans.ParseDouble(s.Trim());
        }

        public SeaProtocol SP {
            get {
                if (this.m_SP == null)
                {
                    this.m_SP = SeaProtocol.Protocols[0];
                }
                return m_SP;
            }
            set => m_SP = value;
        }

        public override void SearchOne(List<byte> buf) {
            if (this.isInitError)
            {
                return;
            }

            if (SP == null)
            {
                this.isInitError = true;
                throw new NullReferenceException("协议未初始化");
            }

            if (SP.Head == null)
            {
                return;
            }

            int i = 0;
            while (i < buf.Count)
            {
                // A candidate start needs at least Head.Length bytes after it; otherwise scanning
                // moves on and the tail stays for the next call.
                if ((buf[i] == this.SP.Head[0]) && ((buf.Count - i - 1) >= this.SP.Head.Length))
                {
                    buf.RemoveRange(0, i);
                    i = 0;
                    bool flag = true;
                    int num3 = 0;
                    while (num3 < this.SP.Head.Length)
                    {
                        if (buf[num3] != this.SP.Head[num3])
                        {
                            flag = false;
                            break;
                        }
                        num3++;
                    }
                    // On a partial match only the first byte is dropped, and the rest is rescanned
                    // from index 0.
                    if (!flag)
                    {
                        buf.RemoveAt(0);
                        continue;
                    }

                    // A frame takes L_ALL + 1 bytes, so with L_ALL 20 the buffer must hold at
                    // least 21 bytes; a shorter buffer waits for more data.
                    if (!flag || (buf.Count <= this.SP.L_ALL))
                    {
                        break;
                    }
                    // Offsets S1, S2 and ErrorIndex count from the head's first byte, because the
                    // bytes before it were removed.
                    string str = Encoding.ASCII.GetString(buf.ToArray(), 0, buf.Count);
                    try
                    {
                        string s = str.Substring(this.SP.S1, this.SP.L1);
                        this.Msg.SS.Data.SS1 = this.MyParse(s) * this.SP.DeepPar;
                        if (this.SP.S2 != -1)
                        {
                            s = str.Substring(this.SP.S2, this.SP.L2);
                            this.Msg.SS.Data.SS2 = this.MyParse(s) * this.SP.DeepPar;
                        }
                        if (this.SP.ErrorIndex != -1)
                        {
                            this.Msg.SS.Data.Valid = buf[this.SP.ErrorIndex] != this.SP.ErrorCode;
                        }
                        buf.RemoveRange(0, this.SP.L_ALL + 1);
                        this.Msg.SS.GetNew = true;
                    }
                    catch (Exception)
                    {
                        // A field that runs past the text leaves the buffer unchanged and ends
                        // this call.
                        break;
                    }
                    continue;
                }
                i++;
            }
        }

    }
}
