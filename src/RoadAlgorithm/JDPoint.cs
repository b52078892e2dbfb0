namespace RoadAlgorithm
{
    /// <summary>
    /// 交点数据: one intersection point of the alignment with its curve elements. The first and
    /// last records are the road's start and end points (R = 0, no curve).
    /// </summary>
    public struct JDPoint
    {
        /// <summary>交点里程</summary>
        public double S;
        /// <summary>交点坐标 (X north, Y east)</summary>
        public double X;
        public double Y;
        /// <summary>直缓点里程 (start of the entry spiral)</summary>
        public double ZH_S;
        /// <summary>缓圆点里程 (start of the arc)</summary>
        public double HY_S;
        /// <summary>圆缓点里程 (start of the exit spiral)</summary>
        public double YH_S;
        /// <summary>缓直点里程 (end of the exit spiral; for the start point its own chainage)</summary>
        public double HZ_S;
        /// <summary>圆曲线半径</summary>
        public double R;
        /// <summary>第一、第二缓和曲线长, 圆曲线长</summary>
        public double L1;
        public double L2;
        public double L3;
        /// <summary>转角 (deflection, radians)</summary>
        public double A;
        /// <summary>出发方位角 (azimuth of the tangent leaving this point, radians)</summary>
        public double Azimuth;
        /// <summary>转向: 1 right, -1 left, 0 none</summary>
        public int Direction;
    }
}
