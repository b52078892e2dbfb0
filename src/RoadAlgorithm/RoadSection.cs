using System;

namespace RoadAlgorithm
{
    /// <summary>
    /// 线形分段: a straight, spiral or circular arc whose curvature changes linearly from
    /// StartCurvature to EndCurvature over its length S; Direction gives the turn side (1 right,
    /// -1 left).
    /// </summary>
    public class RoadSection
    {
        /// <summary>起点里程</summary>
        public double StartS;
        /// <summary>起点坐标 (X north, Y east)</summary>
        public double X;
        public double Y;
        /// <summary>起点切线方位角 (radians)</summary>
        public double Azimuth;
        /// <summary>分段长度</summary>
        public double S;
        /// <summary>起点、终点曲率 (1/R, without sign)</summary>
        public double StartCurvature;
        public double EndCurvature;
        /// <summary>转向</summary>
        public int Direction;

        /// <summary>
        /// 距起点 L 处的切线方位角
        /// </summary>
        public double GetAzimuthAtL(double L)
        {
            double turn = StartCurvature * L;
            if (S > 0)
                turn += (EndCurvature - StartCurvature) * L * L / (2 * S);
            return Azimuth + Direction * turn;
        }

        /// <summary>
        /// 距起点 L 处的坐标, by Simpson's rule along the tangent direction.
        /// </summary>
        public void GetPosAtL(double L, ref double x, ref double y)
        {
            const int n = 200;
            double h = L / n, sx = 0, sy = 0;
            for (int k = 0; k <= n; k++)
            {
                double w = (k == 0 || k == n) ? 1 : (k % 2 == 1 ? 4 : 2);
                double a = GetAzimuthAtL(k * h);
                sx += w * Math.Cos(a);
                sy += w * Math.Sin(a);
            }
            x = X + sx * h / 3;
            y = Y + sy * h / 3;
        }
    }
}
