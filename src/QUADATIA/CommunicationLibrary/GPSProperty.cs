namespace QUADATIA.CommunicationLibrary
{
	/// <summary>
	/// Gps属性类
	/// </summary>
	public partial class GPSProperty
	{
		/// <summary>
		/// 是否基准站，是返回true,否则返回false;
		/// </summary>
		public bool IsBase { get ; set ; }

		/// <summary>
		/// 基准站信号源            
		/// </summary>
		public BaseType RTKType { get; set; }

		/// <summary>
		/// 差分数据类型
		/// </summary>
		public RefType GpsDataType { get ; set; }

		/// <summary>
		/// GPS截止高度角
		/// </summary>
        public int EcutOff { get; set; }

		/// <summary>
		/// 是否支持GLONASS
		/// </summary>
		public bool SupportGLONASS { get; set; }
		/// <summary>
		/// 是否使用GLONASS
		/// </summary>
		public bool IsUseGLONASS { get; set; }

		/// <summary>
		/// 是否支持BeiDou
		/// </summary>
		public bool SupportBD2 { get; set; }

		/// <summary>
		/// 是否使用Beidou
		/// </summary>
		public bool IsUseBD2 { get; set; }

		/// <summary>
		/// 使用GPS定位，是返回ture,否则返回false；
		/// </summary>
		public bool IsUseGPS { get; set; }

		/// <summary>
		/// 输出NMEA数据间隔
		/// </summary>
		public int GGAInterval { get; set; }

		/// <summary>
		/// 基准站位置（BLH）
		/// </summary>
		public QUADATIA.Data.BLH BasePosition { get; set; }
		
		/// <summary>
		/// 大地起伏
		/// </summary>
		public double UndulationHeight { get; set; }

		/// <summary>
		/// 基准站天线高
		/// </summary>
		public double AntH { get; set; }

		/// <summary>
		/// 是否开启UHF模式。
		/// </summary>
		public bool IsUHFMode { get; set; }

		/// <summary>
		/// GPS操作类构造函数
		/// </summary>
		public GPSProperty()
		{
			// All three constellations start enabled; callers turn off what the receiver lacks
			// rather than opt in.
			IsUseGPS = true;
			IsUseGLONASS = true;
			IsUseBD2 = true;
			// The cutoff elevation defaults to 10, and satellites below that angle are meant to be
			// excluded.
			EcutOff = 10;
			// Base position is never null after construction, so callers can set its fields
			// directly.
			BasePosition = new QUADATIA.Data.BLH();
			// The correction data format defaults to CMR until a caller chooses another.
			GpsDataType = RefType.CMR;
		}

    }
}
