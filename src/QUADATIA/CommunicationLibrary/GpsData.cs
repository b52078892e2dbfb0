/*
 * Holds the latest decoded GNSS receiver readings, each in its own RealTimeData wrapper with a
 * GetNew flag and a TimeOut value. The constructor creates every wrapper and assigns its TimeOut,
 * and derived classes swap wrappers through the protected setters. Reading Position copies the GST
 * error figures into the position whenever fresh RMS data is flagged. Reset clears the GetNew flag
 * on all thirteen wrappers but leaves their data untouched.
 */
using System;
using System.Collections.Generic;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// GPS解读数据
    /// </summary>
    public class GpsData : IDataType
    {
        #region Variable

        private RealTimeData<GpsPoint> m_position;
        private RealTimeData<Dictionary<int, satellite>> m_ephemeris;

        private RealTimeData<double> m_pdop;
        private RealTimeData<BasePoint> m_basePos;
        private RealTimeData<DateTime> m_time;
        private RealTimeData<GpsInformation> m_gpsInformation;
        /// <summary>
        /// rms
        /// </summary>
        private RealTimeData<GST> m_rms;

        /// <summary>
        /// DOP
        /// </summary>
        private RealTimeData<Dop> m_dop;
        /// <summary>
        /// m RTD base distance     差分座标 
        /// </summary>
        private RealTimeData<QUADATIA.Data.XYZ> m_baseDistance;
        /// <summary>
        /// 动态GPS,移动速度
        /// </summary>
        private RealTimeData<velocity> m_velocity;
        private RealTimeData<CorsTranPara> m_Rtcm1021;
        private RealTimeData<CorsGridPara> m_Rtcm1023;
        /// <summary>
        /// When true, the Position getter overwrites the point's X, Y and H RMS with the GST
        /// values. A derived class can set it false to keep RMS values it fills in itself.
        /// </summary>
        protected bool m_rms_from_gst = true;
        #endregion
        /// <summary>
        /// GPS定位结果
        /// </summary>
        public virtual RealTimeData<GpsPoint> Position
        {
            get
            {
                // This runs on every read while Rms.GetNew stays set, because the getter never
                // clears that flag. It writes into the stored point, so the copied RMS values stay
                // in place after the flag is cleared.
                if (Rms.GetNew&&m_rms_from_gst)
                {
                    m_position.Data.XRms = Rms.Data.xrms;
                    m_position.Data.YRms = Rms.Data.yrms;
                    m_position.Data.HRms = Rms.Data.hrms;

                }
                return m_position;
            }
            // Replacing the wrapper also discards the TimeOut of 5 set in the constructor, unless
            // the new wrapper carries its own value.
            protected set { m_position = value; }
        }
        /// <summary>
        /// GPS星历信息
        /// </summary>
        public virtual RealTimeData<Dictionary<int, satellite>> Ephemeris
        {
            get { return m_ephemeris; }
            protected set { m_ephemeris = value; }
        }


        /// <summary>
        /// 位置精度因子
        /// </summary>
        public virtual RealTimeData<double> Pdop
        {
            get { return m_pdop; }
            protected set { m_pdop = value; }
        }

        /// <summary>
        /// 基准站位置
        /// </summary>
        public virtual RealTimeData<BasePoint> BasePos
        {
            get { return m_basePos; }
            protected set { m_basePos = value; }
        }
        /// <summary>
        /// UTC时间
        /// </summary>
        public virtual RealTimeData<DateTime> Time
        {
            get { return m_time; }
            protected set { m_time = value; }
        }

        /// <summary>
        /// GPS卫星信息
        /// </summary>
        public RealTimeData<GpsInformation> GpsInformation
        {
            get { return m_gpsInformation; }
            // Unlike the other wrappers, this setter is public, so any caller can replace the
            // satellite-information wrapper.
            set { m_gpsInformation = value; }
        }

        /// <summary>
        /// 测量误差
        /// </summary>
        public RealTimeData<GST> Rms
        {
            get { return m_rms; }
            protected set { m_rms = value; }
        }
        public RealTimeData<Dop> DOP
        {
            get { return m_dop; }
            protected set { m_dop = value; }
        }
        public RealTimeData<QUADATIA.Data.XYZ> BaseDistance
        {
            get { return m_baseDistance; }
            protected set { m_baseDistance = value; }
        }

        public RealTimeData<velocity> Velocity
        {
            get { return m_velocity; }
            protected set { m_velocity = value; }
        }

        public RealTimeData<CorsTranPara> Rtcm1021
        {
            get { return m_Rtcm1021; }
            protected set { m_Rtcm1021 = value; }
        }
        public RealTimeData<CorsGridPara> Rtcm1023
        {
            get { return m_Rtcm1023; }
            protected set { m_Rtcm1023 = value; }
        }
        /// <summary>
        /// Antenna Degree
        /// </summary>
        public RealTimeData<double> AziDegree
        {
            get { return m_aziDegree; }
            protected set { m_aziDegree = value; }
        }
        /// <summary>
        /// This backing field is created last in the constructor, with a TimeOut of 10.
        /// </summary>
        private RealTimeData<double> m_aziDegree;

        #region 构造函数
        /// <summary>
        /// Every wrapper is allocated here, so the getters return non-null objects unless a setter
        /// later supplies null.
        /// </summary>
        public GpsData()
        {
            m_position = new RealTimeData<GpsPoint>();
            m_ephemeris = new RealTimeData<Dictionary<int, satellite>>();
            m_pdop = new RealTimeData<double>();
            m_basePos = new RealTimeData<BasePoint>();
            m_time = new RealTimeData<DateTime>();
            m_gpsInformation = new RealTimeData<GpsInformation>();
            m_rms = new RealTimeData<GST>();
            m_dop = new RealTimeData<Dop>();
            m_baseDistance = new RealTimeData<QUADATIA.Data.XYZ>();
            m_velocity = new RealTimeData<velocity>();
            m_Rtcm1021 = new RealTimeData<CorsTranPara>();
            m_Rtcm1023 = new RealTimeData<CorsGridPara>();
            // The TimeOut values are 5 for position, PDOP, RMS, DOP, base distance and velocity,
            // 30 for ephemeris and 10 for azimuth. Base position, time, satellite information and
            // both RTCM parameter sets get -1.
            m_position.TimeOut = 5;
            m_ephemeris.TimeOut = 30;
            m_pdop.TimeOut = 5;
            m_basePos.TimeOut = -1;
            m_time.TimeOut = -1;
            m_gpsInformation.TimeOut = -1;
            m_rms.TimeOut = 5;
            m_dop.TimeOut = 5;
            m_baseDistance.TimeOut = 5;
            m_velocity.TimeOut = 5;
            m_Rtcm1021.TimeOut = -1;
            m_Rtcm1023.TimeOut = -1;
            m_aziDegree = new RealTimeData<double>();
            m_aziDegree.TimeOut = 10;
        }
        #endregion 构造函数

        /// <summary>
        /// 是否有基产位置
        /// </summary>
        public virtual bool IsBasePos
        {
            get
            {
                // The base class always reports a base position. The property is virtual, so a
                // subclass can return a real check instead.
                return true;
            }
        }
        /// <summary>
        /// 重置状态
        /// </summary>
        public virtual void Reset()
        {
            // Flags are cleared through the virtual properties, so any wrappers a subclass has
            // swapped in are reset too. Rms is cleared before Position is read, so the Position
            // getter does not copy RMS values while resetting. Neither the stored data nor
            // IsVerified is changed.
            Velocity.GetNew = false;
            Pdop.GetNew = false;
            BaseDistance.GetNew = false;
            AziDegree.GetNew = false;
            Rms.GetNew = false;
            Position.GetNew = false;
            Time.GetNew = false;
            BasePos.GetNew = false;
            Ephemeris.GetNew = false;
            Rtcm1021.GetNew = false;
            DOP.GetNew = false;
            GpsInformation.GetNew = false;
            Rtcm1023.GetNew = false;
        }
        /// <summary>
        /// 是否通过质量验证
        /// </summary>
        public bool IsVerified;
    }
}
