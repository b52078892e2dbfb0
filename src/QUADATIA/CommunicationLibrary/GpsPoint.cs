using System;
using QUADATIA.Data;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// RTK 定位结果
    /// </summary>
    public class GpsPoint : ICloneable
    {
        /// <summary>
        /// WGS-84坐标系的大地坐标
        /// </summary>
        public BLH Blh84;
        /// <summary>
        /// 当地坐标系的空间直角坐标
        /// </summary>
        public XYH LocalNEH;
        /// <summary>
        /// 北分向的误差
        /// </summary>
        double nRms;
        /// <summary>
        /// 东分向的误差
        /// </summary>
        double eRms;
        /// <summary>
        /// 天顶分向的误差
        /// </summary>
        double hRms;
        /// <summary>
        /// 跟踪到的卫星数
        /// </summary>
        public double log;
        /// <summary>
        /// 大地高起伏
        /// </summary>
        public double undulation;

        /// <summary>
        /// 接受到的GPS与GLONASS的卫星通道号
        /// </summary>
        public int[] TrackNum;

        /// <summary>
        /// 解算时卫星的通道号，第一个表示有效的GPS，第二个表示GLONASS
        /// </summary>
        public int[] SolutionUsedNum;


        /// <summary>
        /// 基准站和动态站公用到的卫星数
        /// </summary>
        public int SharedNum;

        /// <summary>
        /// 当前解算的定位模式
        /// </summary>
        public GpsPositionType PositionType;

        /// <summary>
        /// 基准站ID
        /// </summary>
        public string ReferenceStationID;

        /// <summary>
        /// 解算是否使用Glonass数据
        /// </summary>
        public bool UseGlonass;

        /// <summary>
        /// 保留
        /// </summary>
        public byte[] Reserve;

        /// <summary>
        /// 是否检查定位精度
        /// </summary>
        public bool IsVerified;

        /// <summary>
        /// 北、东、天方向的标准差
        /// </summary>
        public double SigmaN, SigmaE, SigmaU;

        /// <summary>
        /// 位置、水平、垂直精度因子
        /// </summary>
        public double Pdop, Hdop, Vdop;

        /// <summary>
        /// 水平精度
        /// </summary>
        public double HorizontalRms
        {
            get
            {
                // The horizontal value combines the two scaled components, e.g. 0.03 and 0.04 give
                // 0.05.
                return Math.Sqrt(XRms * XRms + YRms * YRms);
            }
        }

        /// <summary>
        /// [X分量]坐标误差，实际RMS值为参数值的cx倍
        /// </summary>
        public double XRms
        {
            // When the global RMS scaling flag is on, a fixed solution reports the stored value
            // multiplied by cx; every other solution type reports the stored value unchanged.
            get
            {
                if (CommLibGlobal.FakeRMS && PositionType == GpsPositionType.Fix)
                    return nRms * CommLibGlobal.cx;
                else
                    return nRms;
            }
            set
            {
                // The setter stores the raw value, so reading it back under scaling does not
                // return what was written.
                nRms = value;
            }
        }

        /// <summary>
        /// [Y分量]坐标误差，实际RMS值为参数值的cy倍
        /// </summary>
        public double YRms
        {
            get
            {
                if (CommLibGlobal.FakeRMS && PositionType == GpsPositionType.Fix)
                    return eRms * CommLibGlobal.cy;
                else
                    return eRms;
            }
            set
            {
                eRms = value;
            }
        }

        /// <summary>
        /// [H分量]坐标误差，实际RMS值为参数值的ch倍
        /// </summary>
        public double HRms
        {
            get
            {
                if (CommLibGlobal.FakeRMS && PositionType == GpsPositionType.Fix)
                    return hRms * CommLibGlobal.ch;
                else
                    return hRms;
            }
            set
            {
                hRms = value;
            }
        }

        #region ICloneable 成员

        /// <summary>
        /// GPS点克隆
        /// </summary>
        /// <returns>GPS点</returns>
        public object Clone()
        {
            // The constructor allocates the two-element arrays that the index copies below rely
            // on.
            GpsPoint p = new GpsPoint();
            // The coordinate object and the Reserve array are shared with the source, not copied.
            p.Blh84 = this.Blh84;
            // The RMS values are copied from the stored fields, so the clone applies scaling
            // only once on read.
            p.hRms = hRms;
            p.log = log;
            p.PositionType = PositionType;
            p.ReferenceStationID = ReferenceStationID;
            p.Reserve = Reserve;
            p.SharedNum = SharedNum;
            p.nRms = nRms;
            p.eRms = eRms;
            p.undulation = undulation;
            // Only two entries are copied, which needs both source arrays to hold at least two
            // elements or an IndexOutOfRangeException is thrown.
            p.TrackNum[0] = TrackNum[0];
            p.TrackNum[1] = TrackNum[1];
            p.SolutionUsedNum[0] = SolutionUsedNum[0];
            p.SolutionUsedNum[1] = SolutionUsedNum[1];
            // LocalNEH, IsVerified and SharedNum-independent fields beyond this list are not
            // copied into the clone.
            p.UseGlonass = UseGlonass;
            return p;
        }

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public GpsPoint()
        {
            // Index 0 holds the GPS count and index 1 the GLONASS count.
            TrackNum = new int[2];
            SolutionUsedNum = new int[2];
            ReferenceStationID = String.Empty;
            // A new point starts in the Search state, so it is never treated as a fixed solution
            // before data arrives.
            PositionType = GpsPositionType.Search;
            Reserve = new byte[4];
        }
    }
}
