using System;

namespace RoadAlgorithm
{
    public partial class RoadAlignment
    {
        /// <summary>
        /// 交点数据, start point first and end point last.
        /// </summary>
        public JDPoint[] JDdata;

        /// <summary>
        /// 平面线形分段, built by MakeAlignmentSectionsPolingData.
        /// </summary>
        public RoadSection[] Sections;

        /// <summary>
        /// 交点个数
        /// </summary>
        public int PointCount
        {
            get { return JDdata == null ? 0 : JDdata.Length; }
        }

        /// <summary>
        /// 坐标方位角 from (x1, y1) to (x2, y2), 0 to 2π, clockwise from the X (north) axis.
        /// </summary>
        public double Azimuth(double x1, double y1, double x2, double y2)
        {
            double a = Math.Atan2(y2 - y1, x2 - x1);
            if (a < 0)
                a += 2 * Math.PI;
            return a;
        }
    }
}
