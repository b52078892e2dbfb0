using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;
using QUADATIA.Data;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// GPS接收机协议的基类：提取并解析NMEA语句（GGA、GSA、GSV、GST、ZDA、RMC、VTG），
    /// 各接收机的协议重写指令方法，并在自己的二进制解析之后调用base.SearchOne/base.Analyze。
    /// </summary>
    public class ProtocolGps : Protocol<GpsData>
    {
        /// <summary>
        /// 最近收到的NMEA语句，含"$"和"*hh"，不含回车换行；解析后置为null。
        /// </summary>
        protected byte[] nmeaGGA, nmeaGSA, nmeaGST, nmeaZDA, nmeaRMC, nmeaVTG, ptnlGGK;
        protected List<byte[]> nmeaGsvList = new List<byte[]>();
        /// <summary>
        /// 一组GSV语句已收全。
        /// </summary>
        protected bool IsNmeaGsvComplete;
        public bool isPPPMode;
        public bool isPDAGPRS;
        protected bool isFromPPP;
        public int BaudRate = 9600;
        protected int MyBufCapacity = 1024 * 6;

        /// <summary>
        /// SBAS卫星号，GGA的基准站号为其中之一时为广域差分解。
        /// </summary>
        public static List<string> strSBASPrns = new List<string>();

        static ProtocolGps()
        {
            for (int prn = 120; prn <= 158; prn++)
                strSBASPrns.Add(prn.ToString());
        }

        public ProtocolGps(GpsData msg, ICommunication comm)
            : base(msg, comm)
        {
        }

        public ProtocolGps(GpsData msg, SerialPort comm)
            : base(msg, comm)
        {
        }

        public ProtocolGps(ICommunication comm)
            : this(new GpsData(), comm)
        {
        }

        public ProtocolGps(SerialPort comm)
            : this(new GpsData(), comm)
        {
        }

        public ProtocolGps()
            : this(new GpsData(), (ICommunication)null)
        {
        }

        #region 指令（默认不发送任何指令）

        public virtual void SetRefType(RefType newType) { }
        public virtual void SetEcutoff(int ecutoff) { }
        public virtual bool SetBase(BaseProperty baseProperty, ref string LastErrorString) { return false; }
        public virtual bool SetRover(RoverProperty roverProperty) { return false; }
        public virtual void ResetRTK() { }
        public virtual void LogPos(LogType logType, float intervalSecond) { }
        public virtual void LogPdop(LogType logType, float intervalSecond) { }
        public virtual void LogEphemeris(LogType logType, float intervalSecond) { }
        public virtual void LogDateTime(LogType logType, float intervalSecond) { }
        public virtual void LogBasePos(LogType logType, float intervalSecond, bool hold) { }
        public virtual void LogClear() { }
        public virtual void LogMixData(int comPort, double intervalSec, List<LogDataType> requestData) { }
        public virtual bool GetBoardInformation(ref GpsInformation GpsInfo) { return true; }
        public virtual bool GetBordInformationNoCmd(GPSProperty GpsInfo, string firmware) { return true; }
        public virtual bool TestConnect() { return true; }
        public virtual RefType[] SupportRefType { get { return new RefType[0]; } }
        public virtual void FixNone() { }
        public virtual string GetTestCode() { return string.Empty; }
        /// <summary>
        /// 截止高度角，-1表示读取失败。
        /// </summary>
        public virtual int GetElevMask() { return -1; }
        public virtual void WaasSet(string first, string sencond) { }

        /// <summary>
        /// 按每条请求调用对应的单项Log方法。
        /// </summary>
        public virtual void MixLog(RequestLog[] rs)
        {
            foreach (RequestLog r in rs)
            {
                switch (r.RT)
                {
                    case LogData.Location: LogPos(r.LT, r.nInt); break;
                    case LogData.BaseLocation: LogBasePos(r.LT, r.nInt, r.Hold); break;
                    case LogData.Time: LogDateTime(r.LT, r.nInt); break;
                    case LogData.Dop: LogPdop(r.LT, r.nInt); break;
                    case LogData.Ephemeris: LogEphemeris(r.LT, r.nInt); break;
                }
            }
        }

        /// <summary>
        /// 丢弃未解析的语句和数据状态。
        /// </summary>
        public virtual void Reset()
        {
            nmeaGGA = nmeaGSA = nmeaGST = nmeaZDA = nmeaRMC = nmeaVTG = ptnlGGK = null;
            nmeaGsvList.Clear();
            IsNmeaGsvComplete = false;
            Msg.Reset();
        }

        #endregion

        #region 工具

        protected string Convert2String(LogType logType)
        {
            switch (logType)
            {
                case LogType.once: return "once";
                case LogType.onchanged: return "onchanged";
                case LogType.interval: return "ontime";
                default: return string.Empty;
            }
        }

        protected string Convert2String(RefType refType)
        {
            switch (refType)
            {
                case RefType.RTCA: return "rtca";
                case RefType.RTCM23: return "rtcm";
                case RefType.RTCM30:
                case RefType.RTCM32: return "rtcmv3";
                case RefType.CMR:
                case RefType.sCMRx: return "cmr";
                case RefType.NovAtel:
                case RefType.NovAtelx: return "novatelx";
                default: return "auto";
            }
        }

        /// <summary>
        /// 空串或无法解析时为0。
        /// </summary>
        protected double ToDouble(string text)
        {
            return MyParse(text);
        }

        /// <summary>
        /// 定位结果的所有来源处理完后调用；基类没有需要再计算的量。
        /// </summary>
        protected virtual void UpdateCoordinates(GpsPoint point)
        {
        }

        #endregion

        #region NMEA

        /// <summary>
        /// 从缓冲区取出完整的NMEA语句（"$"到换行，均为可打印字符），只移除语句本身的字节，
        /// 其余字节（二进制帧或不完整的语句）留在缓冲区中。校验和错误的语句被丢弃。
        /// </summary>
        public override void SearchOne(List<byte> buf)
        {
            int i = 0;
            while (i < buf.Count)
            {
                if (buf[i] != (byte)'$')
                {
                    i++;
                    continue;
                }
                int end = -1;
                bool text = true;
                for (int k = i + 1; k < buf.Count && text; k++)
                {
                    byte b = buf[k];
                    if (b == (byte)'\n')
                    {
                        end = k;
                        break;
                    }
                    text = b != (byte)'$' && ((b >= 0x20 && b < 0x7F) || b == (byte)'\r');
                }
                if (!text)
                {
                    i++;
                    continue;
                }
                if (end < 0)
                    break;
                string sentence = Encoding.ASCII.GetString(buf.GetRange(i, end - i + 1).ToArray()).TrimEnd('\r', '\n');
                buf.RemoveRange(i, end - i + 1);
                if (IsChecksumValid(sentence))
                    Store(sentence);
            }
        }

        private static bool IsChecksumValid(string sentence)
        {
            int star = sentence.LastIndexOf('*');
            if (star < 1 || sentence.Length < star + 3)
                return false;
            int sum = 0;
            for (int k = 1; k < star; k++)
                sum ^= sentence[k];
            return string.Compare(sum.ToString("X2"), sentence.Substring(star + 1, 2), true) == 0;
        }

        private void Store(string sentence)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(sentence);
            if (sentence.StartsWith("$PTNL,GGK"))
            {
                ptnlGGK = bytes;
                return;
            }
            if (sentence.Length < 6)
                return;
            switch (sentence.Substring(3, 3))
            {
                case "GGA": nmeaGGA = bytes; break;
                case "GSA": nmeaGSA = bytes; break;
                case "GST": nmeaGST = bytes; break;
                case "ZDA": nmeaZDA = bytes; break;
                case "RMC": nmeaRMC = bytes; break;
                case "VTG": nmeaVTG = bytes; break;
                case "GSV":
                    string[] f = sentence.Split(',');
                    if (f.Length < 4)
                        return;
                    // 新的一组开始时丢弃上一组未收全的语句
                    if (f[2] == "1" && !IsNmeaGsvComplete)
                        nmeaGsvList.Clear();
                    nmeaGsvList.Add(bytes);
                    if (f[1] == f[2])
                        IsNmeaGsvComplete = true;
                    break;
            }
        }

        private static string[] Fields(byte[] sentence)
        {
            return Encoding.ASCII.GetString(sentence).Split(',', '*');
        }

        /// <summary>
        /// 用给定日期和hhmmss.ss时刻更新UTC时间；日期无效（如尚无日期）时只保存不置新。
        /// </summary>
        private void UpdateTime(int year, int month, int day, string hms)
        {
            if (hms.Length < 6)
                return;
            try
            {
                Msg.Time.Data = new DateTime(year, month, day).AddHours(MyParse(hms.Substring(0, 2)))
                    .AddMinutes(MyParse(hms.Substring(2, 2))).AddSeconds(MyParse(hms.Substring(4)));
                if (year > 1980)
                    Msg.Time.GetNew = true;
            }
            catch (ArgumentException)
            {
            }
        }

        private static double Hemisphere(string lat, string mark, bool isLat)
        {
            double rad;
            if (lat == string.Empty || !Dms.FromString(lat, Dms.StringType.DDMM, isLat, out rad))
                return 0.0;
            return (mark == "S" || mark == "W") ? -rad : rad;
        }

        /// <summary>
        /// 解析已取出的NMEA语句到Msg。
        /// </summary>
        public override void Analyze()
        {
            string[] f;
            if (nmeaGGA != null)
            {
                f = Fields(nmeaGGA);
                nmeaGGA = null;
                if (f.Length >= 15)
                {
                    UpdateTime(Msg.Time.Data.Year, Msg.Time.Data.Month, Msg.Time.Data.Day, f[1]);
                    GpsPoint p = Msg.Position.Data;
                    p.Blh84.B = Hemisphere(f[2], f[3], true);
                    p.Blh84.L = Hemisphere(f[4], f[5], false);
                    p.undulation = MyParse(f[11]);
                    p.Blh84.H = MyParse(f[9]) + p.undulation;
                    switch (f[6])
                    {
                        case "1": case "3": p.PositionType = GpsPositionType.Single; break;
                        case "2": p.PositionType = GpsPositionType.RTD; break;
                        case "4": p.PositionType = GpsPositionType.Fix; break;
                        case "5": p.PositionType = GpsPositionType.Float; break;
                        case "6": p.PositionType = GpsPositionType.Estimated; break;
                        case "9": p.PositionType = GpsPositionType.WAAS; break;
                        case "0": case "": p.PositionType = GpsPositionType.None; break;
                        default: p.PositionType = GpsPositionType.Unknown; break;
                    }
                    p.ReferenceStationID = f[14];
                    if (p.PositionType == GpsPositionType.RTD && strSBASPrns.Contains(f[14]))
                        p.PositionType = GpsPositionType.WAAS;
                    p.TrackNum[0] = (int)MyParse(f[7]);
                    p.XRms = MyParse(f[8]);
                    p.YRms = p.HRms = 0;
                    p.log = MyParse(f[13]);
                    Msg.Position.GetNew = true;
                }
            }
            if (nmeaGSA != null)
            {
                f = Fields(nmeaGSA);
                nmeaGSA = null;
                if (f.Length >= 18)
                {
                    Msg.Pdop.Data = Msg.DOP.Data.PDop = MyParse(f[15]);
                    Msg.DOP.Data.HDop = MyParse(f[16]);
                    Msg.DOP.Data.VDop = MyParse(f[17]);
                    Msg.Pdop.GetNew = true;
                    Msg.DOP.GetNew = true;
                }
            }
            if (IsNmeaGsvComplete)
            {
                IsNmeaGsvComplete = false;
                Msg.Ephemeris.Data.Clear();
                foreach (byte[] gsv in nmeaGsvList)
                {
                    f = Fields(gsv);
                    for (int k = 4; k + 3 < f.Length; k += 4)
                    {
                        if (f[k] == string.Empty)
                            continue;
                        satellite sat = new satellite((int)MyParse(f[k]), (int)MyParse(f[k + 2]), (int)MyParse(f[k + 1]), (int)MyParse(f[k + 3]), 0);
                        Msg.Ephemeris.Data[sat.Prn] = sat;
                    }
                }
                nmeaGsvList.Clear();
                Msg.Ephemeris.GetNew = true;
            }
            if (nmeaGST != null)
            {
                f = Fields(nmeaGST);
                nmeaGST = null;
                if (f.Length >= 9)
                {
                    Msg.Rms.Data.utc = MyParse(f[1]);
                    Msg.Rms.Data.xrms = MyParse(f[6]);
                    Msg.Rms.Data.yrms = MyParse(f[7]);
                    Msg.Rms.Data.hrms = MyParse(f[8]);
                    Msg.Rms.GetNew = true;
                }
            }
            if (nmeaZDA != null)
            {
                f = Fields(nmeaZDA);
                nmeaZDA = null;
                if (f.Length >= 5 && f[4] != string.Empty)
                    UpdateTime((int)MyParse(f[4]), (int)MyParse(f[3]), (int)MyParse(f[2]), f[1]);
            }
            if (nmeaRMC != null)
            {
                f = Fields(nmeaRMC);
                nmeaRMC = null;
                if (f.Length >= 10 && f[2] == "A")
                {
                    if (f[9].Length == 6)
                        UpdateTime(2000 + (int)MyParse(f[9].Substring(4, 2)), (int)MyParse(f[9].Substring(2, 2)), (int)MyParse(f[9].Substring(0, 2)), f[1]);
                    Msg.Velocity.Data.dVel = MyParse(f[7]) * 1852.0 / 3600.0;
                    Msg.Velocity.Data.dAziTrueNorth = MyParse(f[8]);
                    Msg.Velocity.GetNew = true;
                }
            }
            if (nmeaVTG != null)
            {
                f = Fields(nmeaVTG);
                nmeaVTG = null;
                if (f.Length >= 8)
                {
                    Msg.Velocity.Data.dAziTrueNorth = MyParse(f[1]);
                    Msg.Velocity.Data.dAziMagneticNorth = MyParse(f[3]);
                    Msg.Velocity.Data.dVel = MyParse(f[7]) / 3.6;
                    Msg.Velocity.GetNew = true;
                }
            }
        }

        #endregion
    }
}
