/*
 * Requests an angle reading over a serial port and parses the reply. GetLastAngle sends a
 * one-character request and moves bytes already waiting into a byte buffer kept between calls.
 * SearchOne looks in that buffer for a reply framed by an F and two slashes, keeps the last one as
 * text and trims the buffer up to it. Analyze then turns two packed degree-minute-second fields of
 * that text into radians on the message object.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.IO.Ports;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// 全站仪测角通讯协议
    /// </summary>
    public class ProtocolTSAngle : Protocol<TSAngleData>
    {
        #region 字段

        /// <summary>
        /// Text of the last reply SearchOne matched; Analyze reads the angle fields from fixed
        /// positions in it.
        /// </summary>
        private string m_DataRecive = "";
        /// <summary>
        /// Bytes that follow a matched reply stay here for the next search.
        /// </summary>
        private List<byte> m_Buffer = new List<byte>();
        private bool m_IsSearch = false;
        /// <summary>
        /// Set by SearchOne when a reply is found; it ends the read loop and gates Analyze.
        /// </summary>
        private bool m_IsRec = false;

        #endregion

        public ProtocolTSAngle(TSAngleData msg, SerialPort comm)
            : base(msg, comm)
        {
        }

        #region 方法
        /// <summary>
        /// 测角
        /// </summary>
        /// <returns></returns>
        public bool GetLastAngle()
        {
            if (_comm.IsOpen)
            {
                _comm.Write("3");
            }
            else
            {
                return false;
            }
            // Cleared before reading so that a reply found for an earlier request is not analysed
            // again.
            m_IsRec = false;
            Msg.ObsType = TSObsdataType.Invalid;
            //读取
            while (_comm.BytesToRead > 0 && !m_IsRec)
            {
                // The loop takes only bytes already waiting and does not wait for more, stopping
                // as soon as SearchOne finds a reply.
                int n = _comm.BytesToRead;
                byte[] buf = new byte[n];
                _comm.Read(buf, 0, n);
                m_Buffer.AddRange(buf);
                SearchOne(m_Buffer);
            }
            // Analyze returns early when no reply was found, so ObsType then stays Invalid.
            Analyze();
            return Msg.ObsType != TSObsdataType.Invalid;
        }

        /// <summary>
        /// 在指定时间段内读取数据
        /// </summary>
        /// <param name="tick">指定时间段（单位毫秒）</param>
        /// <returns></returns>
        private bool ReadReclData(int tick)
        {
            // Polls for up to tick milliseconds and returns true after the first chunk is read; it
            // returns false on timeout or when a reply has already been received.
            int tickStart = Environment.TickCount;
            byte[] buf;
            while ((Environment.TickCount - tickStart) < tick)
            {
                if (_comm.BytesToRead > 0)
                {
                    if (m_IsRec)
                        return false;
                    int n = _comm.BytesToRead;
                    buf = new byte[n];
                    _comm.Read(buf, 0, n);
                    m_Buffer.AddRange(buf);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 分析当前缓冲区数据，分析它是否是全站仪测角仪回传的数据
        /// </summary>
        public override void Analyze()
        {
            if (!m_IsRec)
                return;
            Msg.ObsType = TSObsdataType.Valid;
            Double VeticalAngle, HorizonAngle;
            int vertical, horizontal;

            // 去掉左边的F
            // The pattern also takes a shorter reply, or one with dots or spaces inside a field; such
            // a reply is not a reading.
            if (m_DataRecive.Length < 18 || !int.TryParse(m_DataRecive.Substring(1, 7), out vertical) || !int.TryParse(m_DataRecive.Substring(11, 7), out horizontal))
            {
                Msg.ObsType = TSObsdataType.Invalid;
                return;
            }
            // Example: in the reply "F0901530/  1203045/", index 1 gives 0901530 and index 11
            // gives 1203045.
            VeticalAngle = DMStoD(vertical);
            HorizonAngle = DMStoD(horizontal);
            Msg.AngleValue.VertAngle = VeticalAngle;
            Msg.AngleValue.HorAngle = HorizonAngle;
        }

        /// <summary>
        /// 度分秒转度
        /// </summary>
        /// <returns></returns>
        private double DMStoD(int temp)
        {
            // 1203045 gives 45 seconds, then 30 minutes, leaving 120 degrees: 120 + 0.5 + 0.0125 =
            // 120.5125 degrees, returned as about 2.1033 radians.
            int second = temp % 100;
            temp = temp / 100;
            int minute = temp % 100;
            temp = temp / 100;
            double angle = temp + minute / 60.0 + second / 3600.0;
            return angle * Math.PI / 180d;
        }


        /// <summary>
        /// 搜索缓冲区中的一组完整全站仪测角仪通讯数据
        /// </summary>
        /// <param name="buf"></param>
        public override void SearchOne(List<byte> buf)
        {
            if (m_IsSearch)
                return;
            m_IsSearch = true;
            try
            {
                // The whole buffer is decoded each time, so the match also sees bytes kept from
                // earlier reads.
                string s = Encoding.ASCII.GetString(buf.ToArray(), 0, buf.Count);
                //查找数据
                Regex regex = new Regex(@"[F]([\d|.]|\s)*[/]([\d|.]|\s)*[/]");
                MatchCollection matches = regex.Matches(s);
                int nCount = matches.Count;
                if (nCount < 1)
                {
                    Msg.ObsType = TSObsdataType.Invalid;
                    // With no reply in more than 500 characters, the buffer is dropped so that
                    // unmatched data stops piling up.
                    if (s.Length > 500)
                        buf.Clear();
                }
                else
                {
                    m_IsRec = true;
                    // Only the last match is used; earlier replies go with the bytes removed
                    // below.
                    m_DataRecive = matches[nCount - 1].Value;
                    s = s.Substring(0, matches[nCount - 1].Index + matches[nCount - 1].Length);
                    // ASCII decoding yields one character per byte, so the length of the prefix
                    // equals the number of bytes to remove.
                    buf.RemoveRange(0, Encoding.ASCII.GetBytes(s).Length);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
            m_IsSearch = false;
        }
        #endregion
    }
}
