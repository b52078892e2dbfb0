namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// 误差协方差
    /// </summary>
    public struct GST
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="u">utc</param>
        /// <param name="dx">东矢量误差</param>
        /// <param name="dy">北矢量误差</param>
        /// <param name="dh">高程矢量误差</param>
        public GST(double u, double dx, double dy, double dh)
        {
            // Every field must be assigned before a struct constructor returns, so all four are
            // set here.
            utc = u;
            xrms = dx;
            // The first error argument is east and the second north, matching xrms and yrms.
            yrms = dy;
            hrms = dh;
        }
        /// <summary>
        /// 时间
        /// </summary>
        public double utc;
        /// <summary>
        /// 东方向误差方差
        /// </summary>
        public double xrms;
        /// <summary>
        /// 北方向误差方差
        /// </summary>
        public double yrms;
        /// <summary>
        /// 高程方向误差方差
        /// </summary>
        public double hrms;
    }
    /// <summary>
    /// 卫星几何精度因子
    /// </summary>
    public struct Dop
    {
        /// <summary>
        /// 三维坐标精度因子
        /// </summary>
        public double PDop;
        /// <summary>
        /// (平面)水平精度因子
        /// </summary>
        public double HDop;
        /// <summary>
        /// (高程)垂直精度因子
        /// </summary>
        public double VDop;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="p">三维坐标精度因子</param>
        /// <param name="h">水平精度因子</param>
        /// <param name="v">垂直精度因子</param>
        public Dop(double p,double h,double v)
        {
            // The values are stored without checking that they are positive or that the horizontal
            // and vertical factors fit within the three-dimensional one.
            PDop = p;
            HDop = h;
            VDop = v;
        }
    }
}
