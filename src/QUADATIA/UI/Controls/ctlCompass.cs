/*
 * Draws a compass dial with a rotating arrow, double-buffered through a cached bitmap. Painting
 * goes from OnPaintBackground into the private OnPaint overload, which draws the dial ring with
 * DrawSkyCicle and then the arrow with DrawPointer. DrawPointer reads Azimuth and places the
 * arrow's corners with AzinEle2XY. All drawing uses the control's width for both axes, so the
 * layout assumes a square control.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
namespace QUADATIA.UI.Controls
{
    public partial class ctlCompass : UserControl
    {
        public ctlCompass()
        {
            InitializeComponent();
        }



        /// <summary>
        /// Holds the heading in radians; DrawPointer converts it to degrees.
        /// </summary>
        public double _Azimuth;

        public double Azimuth
        {
            get
            {
                return _Azimuth;
            }
            // Setting the value does not repaint; the control changes only on its next paint.
            set
            {
                _Azimuth = value;
            }
        }



        /// <summary>
        /// Off-screen buffer reused across paints and rebuilt only when the control's size changes.
        /// </summary>
        private Bitmap bm;
        //重写Paint方法
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            Graphics g;
            if (bm == null)
            {
                bm = new Bitmap(this.Width, this.Height);
            }
            else if (bm.Width != this.Width || bm.Height != this.Height)
            {
                bm.Dispose();
                bm = new Bitmap(this.Width, this.Height);
            }

            // The dial is drawn into the buffer first and then copied to the screen in one
            // DrawImage call.
            g = Graphics.FromImage(bm);
            g.Clear(this.BackColor);
            OnPaint(g, this.Width);
            e.Graphics.DrawImage(bm, 0, 0);
            g.Dispose();
        }
        void OnPaint(Graphics c, int w)
        {

            Pen blackPen = new Pen(Color.Black);
            Pen bluePen = new Pen(Color.Blue);
            Pen orangePen = new Pen(Color.Orange);
            Pen greenYellowPen = new Pen(Color.GreenYellow);
            Pen greenPen = new Pen(Color.Green);
            Brush brush = new SolidBrush(Color.White);


            
            c.Clear(this.BackColor);
            DrawSkyCicle(w, c);
            DrawPointer(w, c);
            c.Dispose();

            brush.Dispose();
            greenPen.Dispose();
            greenYellowPen.Dispose();
            orangePen.Dispose();
            bluePen.Dispose();
            blackPen.Dispose();


        }
        /// <summary>
        /// Maps an azimuth in degrees, clockwise from the top, and an elevation to pixels on a
        /// 180-unit grid scaled by W/180. Elevation 90 lands at the center and elevation 0 at the
        /// rim. For example, Azi 0 and Ele 20 with W 180 give _dAzi 450, so cos is 0 and sin is 1,
        /// yielding (90, 20) at the top. Azi 90 gives (160, 90) on the right.
        /// </summary>
        public void AzinEle2XY(double Azi, int Ele, int W, ref double X, ref double Y)
        {
            double _dAzi = 360 - (Azi - 90);
            double _dAziR = _dAzi / 180 * Math.PI;
            double k = W / 180.0;
            X = 90 + ((90 - Ele) * Math.Cos(_dAziR));
            X = X * k;
            Y = 90 - ((90 - Ele) * Math.Sin(_dAziR));
            Y = Y * k;
        }
        public void DrawCicle(int x, int y, int r, Graphics g, Pen p)
        {
            g.DrawEllipse(p, x - r, y - r, 2 * r, 2 * r);
        }
        public void FillCicle(int x, int y, int r, Graphics g, Pen p)
        {
            Brush b = new SolidBrush(p.Color);
            g.FillEllipse(b, x - r, y - r, 2 * r, 2 * r);
        }
        public void DrawSkyCicle(int w, Graphics gskypic)
        {
            Pen psky = new Pen(Color.Black);
            Pen p6363ff = new Pen(this.BackColor);
            // Gives the inset, about 0.146 of the width, where a 45° line meets the outer circle.
            // With w 123 this gives (int)18.0 + 1 = 19.
            double _meridianwidth = 0.5 - 1 / (2 * Math.Sqrt(2));
            int _meridianwidth2 = (int)(w * _meridianwidth) + 1;

            gskypic.DrawLine(psky, _meridianwidth2 , _meridianwidth2  , w - _meridianwidth2  , w - _meridianwidth2  );
            gskypic.DrawLine(psky, w -_meridianwidth2  , _meridianwidth2  , _meridianwidth2  , w - _meridianwidth2  );

            gskypic.DrawLine(psky, 1, w / 2, w, w / 2);
            gskypic.DrawLine(psky, w / 2, 1, w / 2, w);

            DrawCicle(w / 2, w / 2, w / 2 - 1, gskypic, psky);
            // Runs after the lines and fills the inside with the back color, so only a 10-pixel
            // ring of each line stays visible as a tick.
            FillCicle(w / 2, w / 2, w / 2 - 11, gskypic, p6363ff);

            psky.Dispose();
            p6363ff.Dispose();
        }

        //绘制指针
        public void DrawPointer(int w, Graphics gskypic)
        {

            // Converts radians to degrees and negates the result, so the arrow turns opposite to
            // the sign of Azimuth.
            double _Azi = -Azimuth * 180 / Math.PI;
            Brush b = new SolidBrush(Color.Black);
            Pen p = new Pen(Color.Black);
            Point[] curvePoints = new Point[3];
            double x1 = 0.0, x2 = 0.0, x3 = 0.0, x4 = 0.0, y1 = 0.0, y2 = 0.0, y3 = 0.0, y4 = 0.0;
            // Places the tip near the rim at elevation 20, the two side corners at ±45° behind it
            // at elevation 60, and the tail near the center at elevation 80.
            AzinEle2XY(_Azi, 20, this.Width, ref x1, ref y1);
            AzinEle2XY(225 + _Azi, 60, this.Width, ref x2, ref y2);
            AzinEle2XY(180 + _Azi, 80, this.Width, ref x3, ref y3);
            AzinEle2XY(135 + _Azi, 60, this.Width, ref x4, ref y4);
            gskypic.DrawLine(p, (int)x1, (int)y1, (int)x2, (int)y2);
            gskypic.DrawLine(p, (int)x1, (int)y1, (int)x3, (int)y3);
            gskypic.DrawLine(p, (int)x1, (int)y1, (int)x4, (int)y4);
            gskypic.DrawLine(p, (int)x2, (int)y2, (int)x3, (int)y3);
            gskypic.DrawLine(p, (int)x4, (int)y4, (int)x3, (int)y3);
            curvePoints[0].X = (int)x1;
            curvePoints[0].Y = (int)y1;
            curvePoints[1].X = (int)x2;
            curvePoints[1].Y = (int)y2;
            curvePoints[2].X = (int)x3;
            curvePoints[2].Y = (int)y3;
            // Only the tip, left corner and tail are filled, so half of the arrow is solid.
            gskypic.FillPolygon(b, curvePoints);
            b.Dispose();
            p.Dispose();
        }



    }
}
