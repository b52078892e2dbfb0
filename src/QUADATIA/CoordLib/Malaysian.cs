using System;

namespace QUADATIA.CoordLib
{
    /// <summary>
    /// 多项式回归与多项式拟合: the polynomial datum shift (QUADATIAPolyRegression) and the
    /// polynomial plane fit (QUADATIAPolyFit), forward and backward.
    /// </summary>
    public static class Malaysian
    {
        const double ArcSecond = Math.PI / 180 / 3600;

        static double Poly(double a00, double a10, double a01, double a11, double u, double v)
        {
            return a00 + a10 * u + a01 * v + a11 * u * v;
        }

        static void RegShift(QUADATIAPolyRegression p, double B, double L, out double dB, out double dL, out double dH)
        {
            double u = B * 180 / Math.PI, v = L * 180 / Math.PI;
            dB = Poly(p.Na00, p.Na10, p.Na01, p.Na11, u, v) * ArcSecond;
            dL = Poly(p.Ea00, p.Ea10, p.Ea01, p.Ea11, u, v) * ArcSecond;
            dH = Poly(p.Ua00, p.Ua10, p.Ua01, p.Ua11, u, v);
        }

        /// <summary>B, L in radians; the shifts are added.</summary>
        public static void CalPolyRegForward(ref double B, ref double L, ref double H, QUADATIAPolyRegression p)
        {
            double dB, dL, dH;
            RegShift(p, B, L, out dB, out dL, out dH);
            B += dB;
            L += dL;
            H += dH;
        }

        /// <summary>The shifts are taken away, found at the source position by iteration.</summary>
        public static void CalPolyRegBackward(ref double B, ref double L, ref double H, QUADATIAPolyRegression p)
        {
            double B0 = B, L0 = L, dB = 0, dL = 0, dH = 0;
            for (int k = 0; k < 10; k++)
                RegShift(p, B0 - dB, L0 - dL, out dB, out dL, out dH);
            B = B0 - dB;
            L = L0 - dL;
            H -= dH;
        }

        static void FitShift(QUADATIAPolyFit p, double x, double y, out double dx, out double dy)
        {
            double u = (x - p.X0) / 1000, v = (y - p.Y0) / 1000;
            dx = Poly(p.Xa00, p.Xa10, p.Xa01, p.Xa11, u, v);
            dy = Poly(p.Ya00, p.Ya10, p.Ya01, p.Ya11, u, v);
        }

        public static void CalPolyFitForward(ref double x, ref double y, QUADATIAPolyFit p)
        {
            double dx, dy;
            FitShift(p, x, y, out dx, out dy);
            x += dx;
            y += dy;
        }

        public static void CalPolyFitBackward(ref double x, ref double y, QUADATIAPolyFit p)
        {
            double x0 = x, y0 = y, dx = 0, dy = 0;
            for (int k = 0; k < 10; k++)
                FitShift(p, x0 - dx, y0 - dy, out dx, out dy);
            x = x0 - dx;
            y = y0 - dy;
        }
    }
}
