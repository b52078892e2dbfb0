using System;
using System.Drawing;

namespace QUADATIA.UI.Drawing
{
    /// <summary>
    /// Converts in to and from the CIE L*a*b* color space.
    /// </summary>
    // http://www.easyrgb.com/index.php?X=MATH&H=08#text8
    // http://www.easyrgb.com/index.php?X=MATH&H=07#text7
    public struct LabColor
    {
        /// <summary>
        /// L is kept within 0..100 and A and B within -128..127; the setters clamp silently instead
        /// of throwing.
        /// </summary>
        double l;
        /// <summary>
        /// The perceived luminance.
        /// </summary>
        public double L
        {
            get { return l; }
            set
            {
                if (value < 0)
                    l = 0;
                else if (value > 100)
                    l = 100;
                else
                    l = value;
            }
        }

        double a;
        /// <summary>
        /// The 'a' axis.
        /// </summary>
        public double A
        {
            get { return a; }
            set
            {
                if (value < -128)
                    a = -128;
                else if (value > 127)
                    a = 127;
                else
                    a = value;
            }
        }

        double b;
        /// <summary>
        /// The 'b' axis.
        /// </summary>
        public double B
        {
            get { return b; }
            set
            {
                if (value < -128)
                    b = -128;
                else if (value > 127)
                    b = 127;
                else
                    b = value;
            }
        }

        #region 生成成员

        /// <summary>
        /// Converts to RGB from the source Lab values.
        /// </summary>
        /// <param name="paramL">Source L value.</param>
        /// <param name="paramA">Source A value.</param>
        /// <param name="paramB">Source B value.</param>
        /// <returns>The RGB color resultant from the conversion.</returns>
        public static Color ToRGB(double paramL, double paramA, double paramB)
        {
            double L = paramL;
            double A = paramA;
            double B = paramB;

            double y = (L + 16.0) / 116.0;
            double x = A / 500.0 + y;
            double z = y - B / 200.0;

            y = Lab_XYZ(y);
            x = Lab_XYZ(x);
            z = Lab_XYZ(z);

            y = y * 100.0;
            // These are the D50 white point values; FromRGB divides by the same 96.4221 and
            // 82.5211, so the two must change together.
            x = x * 96.4221;
            z = z * 82.5211;

            x = x / 100;
            y = y / 100;
            z = z / 100;

            // Inverse of the RGB-to-XYZ matrix in FromRGB; editing one matrix without the other
            // breaks round trips.
            double r = 3.134051341 * x - 1.617027711 * y - 0.49065221 * z;
            double g = -0.97876273 * x + 1.916142228 * y + 0.033449629 * z;
            double b = 0.071942577 * x - 0.22897118 * y + 1.405218305 * z;

            r = Lab2RGB(r);
            g = Lab2RGB(g);
            b = Lab2RGB(b);

            double rnew = r * 255.0;
            double gnew = g * 255.0;
            double bnew = b * 255.0;

            // Casting truncates rather than rounds, so a channel of 254.9 becomes 254; Lab2RGB has
            // already clamped to 0..1, so the result stays within 0..255.
            return Color.FromArgb((int)rnew, (int)gnew, (int)bnew);
        }

        #region Function

        static double Lab2RGB(double c)
        {
            // sRGB gamma encoding: a linear value of 0.5 becomes about 0.735, or 187 after
            // scaling.
            if (c > 0.0031308)
                c = (Math.Pow(c, (1.0 / 2.4)) * 1.055) - 0.055;
            else
                c = c * 12.92;

            // Lab values inside the valid ranges can still fall outside the RGB gamut, so each
            // channel is clamped to 0..1 after gamma encoding.
            if (c < 0)
                return 0;
            else if (c > 1)
                return 1;

            return c;
        }

        static double Lab_XYZ(double c)
        {
            double cube = Math.Pow(c, 3.0);
            // Below the cube threshold the linear segment is used instead, inverting XYZ_Lab's c *
            // 7.787 + 16/116 branch so both directions agree.
            if (cube > 0.008856)
                return cube;
            else
                return ((c - (16.0 / 116.0)) / 7.787);
        }

        #endregion

        /// <summary>
        /// Converts to Lab from the source RGB values.
        /// </summary>
        /// <param name="paramR">Source R value (0 to 255).</param>
        /// <param name="paramG">Source G value (0 to 255).</param>
        /// <param name="paramB">Source B value (0 to 255).</param>
        /// <returns>The Lab color resultant from the conversion.</returns>
        public static LabColor FromRGB(int paramR, int paramG, int paramB)
        {
            double R = paramR / 255.0;
            double G = paramG / 255.0;
            double B = paramB / 255.0;

            R = RGB2Lab(R);
            G = RGB2Lab(G);
            B = RGB2Lab(B);

            // Linear RGB to D50 XYZ. For white (1, 1, 1), x sums to 0.964221 and z to 0.825211,
            // which give 1 after the white point division.
            double x = (R * 0.436052025 + G * 0.385081593 + B * 0.143087414);
            double y = (R * 0.222491598 + G * 0.71688606 + B * 0.060621486);
            double z = (R * 0.013929122 + G * 0.097097002 + B * 0.71418547);

            x = x * 100.0;
            y = y * 100.0;
            z = z * 100.0;

            x = x / 96.4221;
            y = y / 100;
            z = z / 82.5211;

            y = XYZ_Lab(y);
            x = XYZ_Lab(x);
            z = XYZ_Lab(z);

            // White gives y = 1, so L = 100, and A and B come out at about 0.
            double L = 116.0 * y - 16;
            double A = 500 * (x - y);
            double labB = 200 * (y - z);

            // FromLAB is used so that the computed values pass through the clamping setters.
            return FromLAB(L, A, labB);
        }

        #region Function RGB2Lab

        static double RGB2Lab(double c)
        {
            // Inverse sRGB gamma. Values at or below 0.04045 use the linear segment so that dark
            // channels avoid the power curve.
            if (c > 0.04045)
                c = Math.Pow((c + 0.055) / 1.055, 2.4);
            else
                c = c / 12.92;

            return c;
        }

        static double XYZ_Lab(double c)
        {
            if (c > 0.008856)
                c = Math.Pow(c, (1.0 / 3.0));
            else
                c = (c * 7.787) + (16.0 / 116.0);

            return c;
        }

        #endregion

        /// <summary>
        /// Converts to RGB from the source Lab Model.
        /// </summary>
        /// <param name="c">Source Lab instance.</param>
        /// <returns>The RGB color resultant from the conversion.</returns>
        public static Color ToRGB(LabColor c)
        {
            return ToRGB(c.L, c.A, c.B);
        }

        /// <summary>
        /// Converts to Lab from the source RGB Model.
        /// </summary>
        /// <param name="c">Source Color instance.</param>
        /// <returns>The Lab color resultant from the conversion.</returns>
        public static LabColor FromRGB(Color c)
        {
            return FromRGB(c.R, c.G, c.B);
        }

        /// <summary>
        /// Returns a new <see cref="LabColor"/> from the source Lab values provided.
        /// </summary>
        /// <param name="paramL">Source L value.</param>
        /// <param name="paramA">Source A value.</param>
        /// <param name="paramB">Source B value.</param>
        /// <returns>The new Lab instance.</returns>
        public static LabColor FromLAB(double paramL, double paramA, double paramB)
        {
            LabColor c = new LabColor();
            // The assignments go through the setters, so out-of-range input is clamped; for
            // example, L = 120 is stored as 100.
            c.L = paramL;
            c.A = paramA;
            c.B = paramB;
            return c;
        }

        #endregion
    }
}
