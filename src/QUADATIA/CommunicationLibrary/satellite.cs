using System;

namespace QUADATIA.CommunicationLibrary
{
	/// <summary>
	/// 卫星类，包括PRN，高度角，方位角，信噪比
	/// </summary>
    public class satellite : IComparable, ICloneable
    {
		/// <summary>
		/// 卫星编号
		/// </summary>
        public int Prn;
		/// <summary>
		/// 高度角
		/// </summary>
        public int Elevation;
		/// <summary>
		/// 方位角
		/// </summary>
        public int Azimuth;
		/// <summary>
		/// L1信噪比
		/// </summary>
        public int SignalToNoiseL1;
		/// <summary>
		/// L2信噪比
		/// </summary>
        public int SignalToNoiseL2;
        /// <summary>
        /// 跟踪状态
        /// </summary>
        public SatelliteTrackStatus Status;
		#region IComparable 成员

		/// <summary>
		/// Instances are ordered by satellite number alone.
		/// </summary>
		public int CompareTo(object obj)
        {
            if (obj is satellite)
            {
                satellite s = (obj as satellite);
                return this.Prn.CompareTo(s.Prn);
            }
            // Any object that is not a satellite, null included, sorts before this one.
            return -1;
        }

        #endregion

        /// <summary>
		/// 卫星构造函数
		/// </summary>
		public satellite()
		{
		}

		/// <summary>
		/// 卫星构造函数
		/// </summary>
		/// <param name="P"></param>
		/// <param name="A"></param>
		/// <param name="E"></param>
		/// <param name="snL1"></param>
		/// <param name="snL2"></param>
		public satellite(int P, int A, int E, int snL1, int snL2)
		{
			// The argument order is number, azimuth, elevation, which differs from the field
			// order; callers must pass azimuth before elevation.
			Prn = P;
			Elevation = E;
			Azimuth = A;
			SignalToNoiseL1 = snL1;
			SignalToNoiseL2 = snL2;
		}

        /// <summary>
        /// 覆盖ToString方法
        /// </summary>
        /// <returns>String型，返回类的各变量</returns>
        public override string ToString()
        {
            // The output order is number, elevation, azimuth, L1 and L2 ratios, joined by hyphens,
            // e.g. 12-45-180-40-35.
            return string.Format("{0}-{1}-{2}-{3}-{4}", Prn.ToString(),Elevation.ToString(),Azimuth.ToString(),SignalToNoiseL1.ToString(),SignalToNoiseL2.ToString());
        }

        #region ICloneable 成员

		/// <summary>
		/// 卫星clone
		/// </summary>
		/// <returns></returns>
		public object Clone()
        {
            // Status is not passed to the constructor, so the clone reverts to the enum's default
            // track status.
            satellite s = new satellite(this.Prn,this.Azimuth,this.Elevation,this.SignalToNoiseL1,this.SignalToNoiseL2);
            return s;
        }

        #endregion
    }
}
