using System;

namespace QUADATIA.CoordLib
{
    /// <summary>
    /// 椭球膨胀: the ellipsoid raised to the projection height H0 at (B0, L0), and the change of a
    /// point's geodetic coordinates from the old ellipsoid to the raised one.
    /// expand: same flattening, a grows so the surface rises H0 at B0; translation: same shape,
    /// the centre moves −H0 along the normal at (B0, L0) (its caller passes the height negated);
    /// morph: both semi-axes grow by H0; unknow: as expand.
    /// </summary>
    public static class EllipsoidExpand
    {
        static double a, f, a2, f2, dX, dY, dZ;

        /// <summary>a in metres, f the inverse flattening, angles in radians.</summary>
        public static void Init(double semiMajor, double inverseFlattening, double B0, double L0, double H0, ExpandMethod method)
        {
            a = semiMajor;
            f = inverseFlattening;
            a2 = a;
            f2 = f;
            dX = dY = dZ = 0;
            double e2 = 1 - Math.Pow(1 - 1 / f, 2);
            switch (method)
            {
                case ExpandMethod.translation:
                    dX = -H0 * Math.Cos(B0) * Math.Cos(L0);
                    dY = -H0 * Math.Cos(B0) * Math.Sin(L0);
                    dZ = -H0 * Math.Sin(B0);
                    break;
                case ExpandMethod.morph:
                    double b = a - a / f;
                    a2 = a + H0;
                    f2 = a2 / (a2 - b - H0);
                    break;
                default:
                    a2 = a + H0 / Math.Sqrt(1 - e2 * Math.Sin(B0) * Math.Sin(B0));
                    break;
            }
        }

        public static double GetDeltaA()
        {
            return a2 - a;
        }

        /// <summary>Change of the flattening (1/f).</summary>
        public static double GetDeltaF()
        {
            return 1 / f2 - 1 / f;
        }

        static void Shift(double B, double L, double H, out double B2, out double L2, out double H2)
        {
            double X = 0, Y = 0, Z = 0;
            B2 = L2 = H2 = 0;
            Coord.BtoX(a, f, B, L, H, ref X, ref Y, ref Z);
            Coord.XtoB(a2, f2, X - dX, Y - dY, Z - dZ, ref B2, ref L2, ref H2);
        }

        public static double GetDeltaB(double B, double L, double H)
        {
            double B2, L2, H2;
            Shift(B, L, H, out B2, out L2, out H2);
            return B2 - B;
        }

        public static double GetDeltaL(double B, double L, double H)
        {
            double B2, L2, H2;
            Shift(B, L, H, out B2, out L2, out H2);
            return L2 - L;
        }

        public static double GetDeltaH(double B, double L, double H)
        {
            double B2, L2, H2;
            Shift(B, L, H, out B2, out L2, out H2);
            return H2 - H;
        }
    }
}
