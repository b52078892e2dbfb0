using System;
using System.Drawing;

namespace QUADATIA.UI.Drawing
{
    /// <summary>
    /// 色相（度，0～360）、饱和度与亮度（0～100）表示的颜色。
    /// </summary>
    public struct HSBColor
    {
        public int H;
        public int S;
        public int B;

        public static HSBColor FromHSB(int h, int s, int b)
        {
            HSBColor color;
            color.H = h;
            color.S = s;
            color.B = b;
            return color;
        }

        public static Color ToRGB(HSBColor color)
        {
            double s = color.S / 100.0, v = color.B / 100.0;
            double h = ((color.H % 360) + 360) % 360 / 60.0;
            int sector = (int)Math.Floor(h);
            double f = h - sector;
            double p = v * (1 - s), q = v * (1 - s * f), t = v * (1 - s * (1 - f));
            double r, g, b;
            switch (sector)
            {
                case 0: r = v; g = t; b = p; break;
                case 1: r = q; g = v; b = p; break;
                case 2: r = p; g = v; b = t; break;
                case 3: r = p; g = q; b = v; break;
                case 4: r = t; g = p; b = v; break;
                default: r = v; g = p; b = q; break;
            }
            return Color.FromArgb((int)Math.Round(r * 255), (int)Math.Round(g * 255), (int)Math.Round(b * 255));
        }
    }
}
