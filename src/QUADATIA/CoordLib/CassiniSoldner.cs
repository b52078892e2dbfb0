using System;

namespace QUADATIA.CoordLib
{
    /// <summary>
    /// 卡西尼投影 (Cassini-Soldner, ellipsoidal): x north from the origin latitude B0, y east from
    /// the central meridian L0; f is the inverse flattening.
    /// </summary>
    public class CassiniSoldner
    {
        readonly double B0, L0, a, e2, M0;

        public CassiniSoldner(double B0, double L0, double f, double a)
        {
            this.B0 = B0;
            this.L0 = L0;
            this.a = a;
            e2 = 1 - Math.Pow(1 - 1 / f, 2);
            M0 = Meridian(B0);
        }

        double Meridian(double B)
        {
            double e4 = e2 * e2, e6 = e4 * e2;
            return a * ((1 - e2 / 4 - 3 * e4 / 64 - 5 * e6 / 256) * B - (3 * e2 / 8 + 3 * e4 / 32 + 45 * e6 / 1024) * Math.Sin(2 * B)
                + (15 * e4 / 256 + 45 * e6 / 1024) * Math.Sin(4 * B) - 35 * e6 / 3072 * Math.Sin(6 * B));
        }

        public void TransformValue(double B, double L, ref double x, ref double y)
        {
            double A = (L - L0) * Math.Cos(B), T = Math.Pow(Math.Tan(B), 2), C = e2 * Math.Pow(Math.Cos(B), 2) / (1 - e2);
            double N = a / Math.Sqrt(1 - e2 * Math.Pow(Math.Sin(B), 2));
            y = N * (A - T * Math.Pow(A, 3) / 6 - (8 - T + 8 * C) * T * Math.Pow(A, 5) / 120);
            x = Meridian(B) - M0 + N * Math.Tan(B) * (A * A / 2 + (5 - T + 6 * C) * Math.Pow(A, 4) / 24);
        }

        /// <summary>
        /// The series inverse, then Newton steps on TransformValue so the two agree.
        /// </summary>
        public void ReverseValue(double x, double y, ref double B, ref double L)
        {
            double mu = (M0 + x) / (a * (1 - e2 / 4 - 3 * e2 * e2 / 64 - 5 * Math.Pow(e2, 3) / 256));
            double e1 = (1 - Math.Sqrt(1 - e2)) / (1 + Math.Sqrt(1 - e2));
            double B1 = mu + (3 * e1 / 2 - 27 * Math.Pow(e1, 3) / 32) * Math.Sin(2 * mu) + (21 * e1 * e1 / 16 - 55 * Math.Pow(e1, 4) / 32) * Math.Sin(4 * mu)
                + 151 * Math.Pow(e1, 3) / 96 * Math.Sin(6 * mu);
            double T1 = Math.Pow(Math.Tan(B1), 2), N1 = a / Math.Sqrt(1 - e2 * Math.Pow(Math.Sin(B1), 2));
            double R1 = a * (1 - e2) / Math.Pow(1 - e2 * Math.Pow(Math.Sin(B1), 2), 1.5), D = y / N1;
            B = B1 - N1 * Math.Tan(B1) / R1 * (D * D / 2 - (1 + 3 * T1) * Math.Pow(D, 4) / 24);
            L = L0 + (D - T1 * Math.Pow(D, 3) / 3 + (1 + 3 * T1) * T1 * Math.Pow(D, 5) / 15) / Math.Cos(B1);
            for (int k = 0; k < 5; k++)
            {
                double x0 = 0, y0 = 0, xb = 0, yb = 0, xl = 0, yl = 0, h = 1e-7;
                TransformValue(B, L, ref x0, ref y0);
                TransformValue(B + h, L, ref xb, ref yb);
                TransformValue(B, L + h, ref xl, ref yl);
                double j11 = (xb - x0) / h, j12 = (xl - x0) / h, j21 = (yb - y0) / h, j22 = (yl - y0) / h;
                double det = j11 * j22 - j12 * j21, rx = x - x0, ry = y - y0;
                B += (j22 * rx - j12 * ry) / det;
                L += (j11 * ry - j21 * rx) / det;
            }
        }
    }
}
