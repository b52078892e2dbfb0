/*
 * Sends CR LF terminated text commands to a distance instrument over a serial port and parses its
 * replies. GetLastDistance sends a measure request and appends the text already waiting to a
 * string kept across calls. Analyze then takes the last V-number field of that string as a
 * distance in metres on the message object. The setting methods only write a command and report
 * whether the port was open. GetVersion waits up to two seconds for a reply and caches it in
 * Version.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.IO.Ports;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// 全站仪测距通讯协议
    /// </summary>
    public class ProtocolTSDistance : Protocol<TSDistData>
    {
        #region 字段
        private string DataRecive;
        /// <summary>
        /// Set only from a successful GetVersion match, so once set it is non-empty and later calls
        /// return without querying.
        /// </summary>
        public string Version { get; private set; }
        /// <summary>
        /// Reply text collected across GetLastDistance calls; Analyze clears it after a match or
        /// once it passes 500 characters.
        /// </summary>
        private string recData;
        /// <summary>
        /// Guard that makes a nested Analyze call return without touching the collected text.
        /// </summary>
        private Boolean blasorMode = false;
        #endregion

        public ProtocolTSDistance(TSDistData msg, SerialPort comm)
            : base(msg, comm)
        {
        }

        #region 方法

        /// <summary>
        /// 测距数据
        /// </summary>
        /// <returns></returns>
        public bool GetLastDistance()
        {
            if (!_comm.IsOpen)
            {
                return false;
            }
            _comm.Write("D\r\n");
            //如果有缓冲区里有数据，读出来加进来
            recData += _comm.ReadExisting();
            Analyze();
            return Msg.ObsType != TSObsdataType.Invalid;
        }


        /// <summary>
        /// 设置棱镜模式
        /// </summary>
        /// <param name="usePrism">该模式下全站仪使用观测棱镜</param>
        /// <returns></returns>
        public bool SetPrismMode(bool usePrism)
        {
            if (!_comm.IsOpen)
                return false;
            // Write failures are caught here and reported as false instead of thrown.
            try
            {
                if (usePrism)
                {
                    _comm.Write("O0,0\r\n");
                }
                else
                {
                    _comm.Write("O0,1\r\n");
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 设置全站仪观测模式
        /// </summary>
        /// <param name="tom">观测模式</param>
        /// <returns></returns>
        public bool SetObserveMode(BrabeRo.Param.DistSurveyMode tom)
        {
            if (!_comm.IsOpen)
            {
                return false;
            }
            // Thicken and Average send the same command; any other mode writes nothing yet still
            // returns true.
            switch (tom)
            {
                case BrabeRo.Param.DistSurveyMode.RPTracking:
                    _comm.Write("G1,1\r\n");
                    break;
                case BrabeRo.Param.DistSurveyMode.Thicken:
                case BrabeRo.Param.DistSurveyMode.Average:
                    _comm.Write("G1,2\r\n");
                    break;
                case BrabeRo.Param.DistSurveyMode.FastTicken:
                    _comm.Write("F1,0\r\n");
                    break;
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// 关闭轨迹
        /// </summary>
        /// <returns></returns>
        public bool StopDistanceObserve()
        {
            if (!_comm.IsOpen)
                return false;
            _comm.Write("G1,0\r\n");
            return true;
        }

        /// <summary>
        ///  开始、结束出射红色激光束。
        /// </summary>
        /// <returns></returns>
        public bool Laser()
        {

            if (!_comm.IsOpen)
                return false;
            // The same command is written on every call and no reply is read.
            _comm.Write("K0\r\n");
            return true;
        }



        /// <summary>
        /// 获取版本号
        /// </summary>
        /// <returns></returns>
        public bool GetVersion()
        {
            Regex regex;
            string data;
            if (Version != null && Version != string.Empty)
            {
                return true;
            }
            if (_comm.IsOpen)
            {
                _comm.Write("Q\r\n");
            }
            else
            {
                return false;
            }
            // The reply is the instrument's name, serial number and version between STX and
            // ETX; only that text is kept, whatever else has been read with it.
            regex = new Regex(@"[^\x02\r\n]*/V[\d|.]{3,6}/Q");
            data = string.Empty;
            //每次读取不成功时都要停0.1秒
            int tickCount = Environment.TickCount;
            // Each pass appends new text, retries the match on everything read so far and sleeps
            // 100 ms after a miss, for up to 2000 ms. On timeout Version stays unset, so the next
            // call sends the query again.
            while ((Environment.TickCount - tickCount) < 2000)
            {
                data += _comm.ReadExisting();
                Match reply = regex.Match(data);
                if (reply.Success)
                {
                    Version = reply.Value;
                    return true;
                }
                Thread.Sleep(100);
            }
            return false;
        }
        #endregion

        #region 重写实现方法

        /// <summary>
        /// 分析当前缓冲区数据，分析它是否是全站仪测距仪回传的数据
        /// </summary>
        public override void Analyze()
        {
            Regex regex;
            MatchCollection matches;
            int Count;
            string s;
            if (blasorMode == true)
            {
                return;
            }
            else
            {
                blasorMode = true;
            }
            //远程测距的数据回传
            //24.109C0020/V116766668/G1/Q
            regex = new Regex(@"V([-|\d]+)/");
            matches = regex.Matches(recData);
            Count = matches.Count;
            if (Count >= 1)
            {
                // For the sample above the capture is 116766668, and 116766668 / 10000 gives
                // 11676.6668 m. Only the last match counts, and all collected text is cleared,
                // including any that follows it.
                s = matches[Count - 1].Groups[1].Value;
                recData = string.Empty;
                Msg.ObsType = TSObsdataType.Valid;
                Msg.DistValue = Trans.ParseDouble(s) / 10000.0; //单位：米  精确度 0.1毫米
            }
            else
            {
                Msg.ObsType = TSObsdataType.Invalid;
                // Unmatched text is kept for the next call unless it is longer than 500
                // characters.
                if (recData.Length > 500)
                    recData = string.Empty;
            }
            blasorMode = false;
        }

        #endregion
    }


}
