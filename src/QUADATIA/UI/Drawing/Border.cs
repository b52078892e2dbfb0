using System.Drawing;

namespace QUADATIA.UI.Drawing
{
    /// <summary>
    /// 立体边框：亮、暗两色由背景色在Lab空间求得（同GroupBox）。凸起时左上亮、右下暗，凹下时相反。
    /// </summary>
    public static class Border
    {
        private static void GetShades(Color back, out Color light, out Color dark)
        {
            LabColor col = LabColor.FromRGB(back);
            light = LabColor.ToRGB(LabColor.FromLAB(col.L + (100 - col.L) * 0.70710678, col.A, col.B));
            dark = LabColor.ToRGB(LabColor.FromLAB(col.L - col.L * 0.70710678, col.A, col.B));
        }

        public static void DrawShadowBorder(Graphics g, Point location, Size size, Color back, bool raised)
        {
            int right = location.X + size.Width - 1, bottom = location.Y + size.Height - 1;
            DrawShadowBorder(g, new Point[] { new Point(location.X, bottom), new Point(right, bottom),
                new Point(right, location.Y), new Point(location.X, location.Y) }, back, raised);
        }

        /// <summary>
        /// 沿闭合轮廓画边：朝上、朝左的边用亮色，其余用暗色（凹下时对调）。
        /// </summary>
        public static void DrawShadowBorder(Graphics g, Point[] outline, Color back, bool raised)
        {
            Color light, dark;
            GetShades(back, out light, out dark);
            // The outward side of an edge depends on the outline's turning direction.
            long area = 0;
            for (int i = 0; i < outline.Length; i++)
            {
                Point p = outline[i], q = outline[(i + 1) % outline.Length];
                area += (long)p.X * q.Y - (long)q.X * p.Y;
            }
            using (Pen lit = new Pen(raised ? light : dark), shaded = new Pen(raised ? dark : light))
            {
                for (int i = 0; i < outline.Length; i++)
                {
                    Point p = outline[i], q = outline[(i + 1) % outline.Length];
                    int dx = q.X - p.X, dy = q.Y - p.Y;
                    // Outward normal (-dy, dx) for this turning direction, (dy, -dx) for the other.
                    int nx = area < 0 ? -dy : dy, ny = area < 0 ? dx : -dx;
                    g.DrawLine(nx + ny < 0 ? lit : shaded, p, q);
                }
            }
        }

        public static void FillShadowBorder(Graphics g, Color back, Point location, Size size, bool raised)
        {
            using (SolidBrush brush = new SolidBrush(back))
                g.FillRectangle(brush, location.X, location.Y, size.Width, size.Height);
            DrawShadowBorder(g, location, size, back, raised);
        }
    }
}
