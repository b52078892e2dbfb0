/*
 * Holds the data model for a NovAtel-style GPS receiver, including tracking status, visible
 * satellites, best position and board version details. NovAtelData extends GpsData with four
 * RealTimeData slots, each typed on one of the structures below. Reset first runs the base reset
 * and then lowers the GetNew flag on several slots. NovatelInfo carries the settings for the input
 * and output types, the cutoff angles and the logs to request. TrackStatus and SatVisItem map raw
 * PRN values the same way, so both must change together.
 */
using System;
using System.Collections.Generic;
using QUADATIA.Data;

namespace QUADATIA.CommunicationLibrary
{
    public class NovAtelData : GpsData
    {
        #region "本机数据"
        /// <summary>
        /// Each slot is created in the constructor, so these fields are never null unless a caller
        /// replaces them.
        /// </summary>
        public RealTimeData<TrackStatusCollection> TrackSts;
        public RealTimeData<SatVis> Satvis;
        public RealTimeData<Bestpos> Bestpos;
        public RealTimeData<OemVersion> OemInfo;
        #endregion "本机数据"
        public NovAtelData()
        {
            TrackSts = new RealTimeData<TrackStatusCollection>();
            Satvis = new RealTimeData<SatVis>();
            Bestpos = new RealTimeData<Bestpos>();
            OemInfo = new RealTimeData<OemVersion>();
        }
        /// <summary>
        /// Lowers GetNew on Satvis, TrackSts and the inherited Velocity after the base reset. The
        /// Bestpos and OemInfo flags are not touched here.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            // These locals hold the same RealTimeData references as the fields, so setting GetNew
            // through them changes the shared objects.
            RealTimeData<velocity> tempVelocity = Velocity;
            RealTimeData<TrackStatusCollection> tempTrackSts = TrackSts;
            bool temp = false;
            Satvis.GetNew = false; ;
            tempTrackSts.GetNew = temp;
            tempVelocity.GetNew = temp;
        }
    }

    /// <summary>
    /// Only the two strings and the list get values in the constructor. IsBase starts false and
    /// both cutoff angles start at 0.
    /// </summary>
    public class NovatelInfo
    {
        public string TypeIn;
        public string TypeOut;
        public bool IsBase;
        /// <summary>
        /// 截止高度角
        /// </summary>
        public int Ecutoff;
        /// <summary>
        /// RTK数据链的截止高度角
        /// </summary>
        public int EcutoffRtk;
        /// <summary>
        /// 需要发送日志的列表
        /// </summary>
        public List<string> Loglist;
        public NovatelInfo()
        {
            TypeIn = string.Empty;
            TypeOut = string.Empty;
            Loglist = new List<string>();
        }
    }
    #region "跟踪数据类型"
    /// <summary>
    /// 卫星跟踪状态结构
    /// </summary>
    public struct TrackStatus
    {
        /// <summary>
        /// 卫星PRN号，与RTKLIB中的PRN号不同
        /// </summary>
        public int Prn;
        public double L1Snr;
        public double L2Snr;
        public SvType svType;
        public TrackLockStatus L1LockStatus;
        public TrackLockStatus L2LockStatus;
        /// <summary>
        /// Only GLONASS and SBAS numbers are shifted. A GLONASS Prn of 38 gives 38 - 37 = 1, and an
        /// SBAS Prn of 120 gives 120 - 119 = 1. GPS and every other type return Prn unchanged.
        /// SatVisItem.PrnReal uses the same offsets.
        /// </summary>
        public int PrnReal
        {
            get
            {
                switch (svType)
                {
                    case SvType.GPS:
                        return Prn;
                    case SvType.GLONASS:
                        return Prn - 37;
                    case SvType.SBAS:
                        return Prn - 119;
                    default:
                        return Prn;
                }
            }
        }
        /// <summary>
        /// Prints the raw Prn with the L2 signal-to-noise value, not L1. A Prn of 5 with an L2Snr
        /// of 42.5 prints "5:42.5".
        /// </summary>
        public override string ToString()
        {
            return Prn.ToString() + ":" + L2Snr.ToString();
        }
    }

    /// <summary>
    /// This is the list type held in NovAtelData.TrackSts, with one TrackStatus entry per tracked
    /// satellite.
    /// </summary>
    public class TrackStatusCollection : List<TrackStatus>
    {
        public TrackStatusCollection()
        {
            this.Clear();
        }
    }
    #endregion
    #region "可见星"
    /// <summary>
    /// 可见卫星
    /// </summary>
    public class SatVis
    {
        /// <summary>
        /// There is one list per constellation, and ResetData empties all four.
        /// </summary>
        public List<SatVisItem> GpsItems;

        public List<SatVisItem> GlonassItems;

        public List<SatVisItem> SbasItems;

        public List<SatVisItem> Bd2Items;

        /// <summary>
        /// 将所有的可见卫星类型清除。
        /// </summary>
        public void ResetData()
        {
            // Clears the existing lists in place and keeps the same instances, so any code holding
            // a reference to them also sees them empty. Setting one of these public fields to null
            // would make this throw a NullReferenceException.
            GpsItems.Clear();
            GlonassItems.Clear();
            SbasItems.Clear();
            Bd2Items.Clear();
        }

        public SatVis()
        {
            GpsItems = new List<SatVisItem>();
            GlonassItems = new List<SatVisItem>();
            SbasItems = new List<SatVisItem>();
            Bd2Items = new List<SatVisItem>();
        }
    }

    /// <summary>
    /// 卫星可见性结构
    /// </summary>
    public struct SatVisItem
    {
        public SvType svType;
        public int Prn;
        public double Azimuth;  //方位角。
        public double Elevation;//高度角
        public double TDop;//TDOP
        public double ADop;//ADOP

        /// <summary>
        /// Kept in step with TrackStatus.PrnReal: GLONASS subtracts 37, SBAS subtracts 119, and the
        /// rest pass Prn through.
        /// </summary>
        public int PrnReal
        {
            get
            {
                switch (svType)
                {
                    case SvType.GPS:
                        return Prn;
                    case SvType.GLONASS:
                        return Prn - 37;
                    case SvType.SBAS:
                        return Prn - 119;
                    default:
                        return Prn;
                }
            }
        }
    }
    #endregion
    #region "Bestpos"
    /// <summary>
    /// BESTPOS结构
    /// </summary>
    public struct Bestpos : ICloneable
    {
        /// <summary>
        /// 解算状态
        /// </summary>
        public BestposSolutionState Solution;
        /// <summary>
        /// 定位类型
        /// </summary>
        public BestposPositionType PosType;
        /// <summary>
        /// 位置（纬度单位：度；经度，度；高程，米）
        /// </summary>
        public BLH Blh;
        /// <summary>
        /// 大地高度差
        /// </summary>
        public double undulation;
        /// <summary>
        /// 纬度方向上的标准偏差
        /// </summary>
        public double XRms;
        /// <summary>
        /// These follow XRms in the constructor's parameter order: yr is longitude and hr is
        /// geodetic height.
        /// </summary>
        public double YRms;
        public double HRms;
        /// <summary>
        /// 基站ID
        /// </summary>
        public string BaseID;
        /// <summary>
        /// 差分数据的龄期
        /// </summary>
        public int Differential_age;
        /// <summary>
        /// 最近一次解的时间，单位为秒
        /// </summary>
        public int Solution_age;
        public int TrackedSatellite;
        public int SolutionUsedSatellite;
        public int obs;
        public int multi;
        /// <summary>
        /// 单点定位卫星使用情况
        /// </summary>
        public SingleUseMask singleMask;
        /// <summary>
        /// A default Bestpos leaves BaseID null and every number at zero.
        /// </summary>
        public byte SatelliteStatus;//卫星使用情况,是否带抗干扰时有效。

        /// <summary>
        /// 生成坐标的结构体
        /// </summary>
        /// <param name="sol">解算状态</param>
        /// <param name="pt">定位类型</param>
        /// <param name="blhPos">WGS84大地坐标</param>
        /// <param name="u">大地高差</param>
        /// <param name="xr">纬度均方差</param>
        /// <param name="yr">经度均方差</param>
        /// <param name="hr">大地高均方差</param>
        /// <param name="id">基站ID号</param>
        /// <param name="age_diff">差分延迟</param>
        /// <param name="age_sol">解算时间</param>
        /// <param name="trackSv">跟踪卫星数</param>
        /// <param name="solSv">可用卫星数</param>
        /// <param name="o">外挂天线状态</param>
        /// <param name="m">内置天线状态</param>
        /// <param name="sm">单点定位掩码</param>
        /// <param name="ss">Sateluite status75,没有才用</param>
        public Bestpos(BestposSolutionState sol, BestposPositionType pt, BLH blhPos, double u, double xr, double yr, double hr, string id, int age_diff, int age_sol,
            int trackSv, int solSv, int o, int m, SingleUseMask sm, byte ss)
        {
            // The constructor sets every field, matching one-to-one the field order that Clone
            // passes back in.
            Solution = sol;
            PosType = pt;
            Blh = blhPos;
            undulation = u;
            XRms = xr;
            YRms = yr;
            HRms = hr;
            BaseID = id;
            Differential_age = age_diff;
            Solution_age = age_sol;
            TrackedSatellite = trackSv;
            SolutionUsedSatellite = solSv;
            obs = o;
            multi = m;
            singleMask = sm;
            SatelliteStatus = ss;
        }

        /// <summary>
        /// Because Bestpos is a struct, Clone returns a boxed copy with the same field values. The
        /// BaseID string and the Blh value are passed through unchanged.
        /// </summary>
        public object Clone()
        {
            return new Bestpos(Solution, PosType, Blh, undulation, XRms, YRms, HRms, BaseID, Differential_age, Solution_age, TrackedSatellite,
                 SolutionUsedSatellite, obs, multi, singleMask, SatelliteStatus);
        }
    }
    #endregion
    #region "Oemv"
    /// <summary>
    /// OEM板卡各种信息
    /// </summary>
    public class OemVersion : ICloneable
    {
        /// <summary>
        /// Holds seven entries, the last an empty string. A caller indexing into it must stay
        /// within 0 to 6.
        /// </summary>
        public static readonly string[] RefTypeStrings = { "NovAtel850", "NovAtel651", "NovAtel658", "NovAtel638", "NovAtel", "AsterX2", string.Empty };
        public string Model;   //型号
        /// <summary>
        /// 序列号
        /// </summary>
        public string SN;
        /// <summary>
        /// 硬件版本
        /// </summary>
        public string HardWareVersion;
        /// <summary>
        /// 固件版本
        /// </summary>
        public string FirmWareVersion;
        /// <summary>
        /// 启动代码使用版本
        /// </summary>
        public string BootCodeVersion;
        /// <summary>
        /// 固件编译日期
        /// </summary>
        public string FirmWareCompileDate;
        /// <summary>
        /// 固件编译时间
        /// </summary>
        public string FirmWareCompileTime;
        /// <summary>
        /// 高度截止角
        /// </summary>
        public double Ecutoff;

        /// <summary>
        /// 输入连接类型
        /// </summary>
        public RefType InType;
        /// <summary>
        /// 输出连接类型
        /// </summary>
        public RefType OutType;

        /// <summary>
        /// 数据链波特率
        /// </summary>
        public ulong DiffBaudRate;

        /// <summary>
        /// 是否是OEM615,或者型号
        /// </summary>
        public bool IsOEM615
        {
            // Checks the hardware version prefix with a case-sensitive, current-culture
            // StartsWith. For example, "OEM628" or "ZH6..." give true, and an empty string gives
            // false. A null HardWareVersion from the second constructor throws a
            // NullReferenceException.
            get
            {
                return HardWareVersion.StartsWith("ZH6") || HardWareVersion.StartsWith("OEM6");
            }
        }

        /// <summary>
        /// 是否支持Glonass
        /// </summary>
        public bool SupportGlonass
        {
            get
            {
                // True when the model contains an uppercase 'G' anywhere, so "AGB" counts and
                // "agb" does not. An empty Model gives false, and a null Model throws.
                return Model.IndexOf('G') != -1;
            }
        }

        /// <summary>
        /// Gives every string an empty value so that IsOEM615 and SupportGlonass can be read
        /// safely. Ecutoff is left at 0, and the baud rate starts at 19200.
        /// </summary>
        public OemVersion()
        {
            Model = string.Empty;
            SN = string.Empty;
            BootCodeVersion = string.Empty;
            InType = RefType.NovAtel;
            OutType = RefType.NovAtel;
            HardWareVersion = string.Empty;
            FirmWareVersion = string.Empty;
            FirmWareCompileDate = string.Empty;
            FirmWareCompileTime = string.Empty;
            DiffBaudRate = 19200;
        }
        /// <summary>
        /// Assigns the arguments as given without any null checks. Passing a null hwv or m makes
        /// IsOEM615 or SupportGlonass throw later.
        /// </summary>
        public OemVersion(string m, string sn, string hwv, string fwv, string bcv, string fwcd, string fwct, double eo, RefType i, RefType o, ulong b)
        {
            Model = m;
            SN = sn;
            HardWareVersion = hwv;
            FirmWareVersion = fwv;
            BootCodeVersion = bcv;
            FirmWareCompileDate = fwcd;
            FirmWareCompileTime = fwct;
            InType = i;
            OutType = o;
            DiffBaudRate = b;
            Ecutoff = eo;
        }

        public object Clone()
        {
            // The copy is a new OemVersion, so changing its fields does not affect the original.
            // The strings are shared, but they cannot be modified.
            return new OemVersion(Model, SN, HardWareVersion, FirmWareVersion, BootCodeVersion, FirmWareCompileDate, FirmWareCompileTime, Ecutoff, InType, OutType, DiffBaudRate);
        }
    }
    #endregion
}
