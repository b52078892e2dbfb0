/*
 * Draws a small status indicator whose icon and caption are chosen by an integer level, with a
 * numeric age value written below the caption. All painting happens in OnPaintBackground, which
 * renders DrawIndicator into a reusable off-screen bitmap and copies it to the screen in one step.
 * DrawIndicator reads the level and Convergence fields, and the setters do not invalidate the
 * control, so a new SolutionTypeLevel or DifferentialAge only shows on the next repaint. For
 * levels 2, 3, 4 and 9, each repaint also advances Convergence, so successive repaints cycle the
 * ring drawn around the crosshair.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace QUADATIA.UI.Controls
{
    public class ctlSolutionTypeIndicator : System.Windows.Forms.Control
    {
        /// <summary>
        /// Selects the ring drawn for levels 2, 3, 4 and 9: 0 draws the full 16-unit circle, 1
        /// draws a 10-unit inner circle and 2 draws no circle. DrawIndicator advances it after each
        /// such paint and wraps it from 3 back to 0.
        /// </summary>
        public int Convergence = 0;
        /// <summary>
        /// Backing value for SolutionTypeLevel; the default 5 shows the ring-and-crosshair icon
        /// with the Txt_Solution_exp_Unkown caption.
        /// </summary>
        public int _mSolutionTypeLevel = 5;
        public float _DifferentialAge;

        /// <summary>
        /// Off-screen bitmap reused across paints and replaced only when the control's size no
        /// longer matches it.
        /// </summary>
        Bitmap backBuffer;
        /// <summary>
        /// Caption font, replaced with a new instance on every paint of a listed level;
        /// DrawIndicator disposes the previous instance at that point.
        /// </summary>
        Font font = new Font("Segoe UI", 8, FontStyle.Regular);
        private System.ComponentModel.IContainer components;

        public ctlSolutionTypeIndicator()
        {
            InitializeComponent();
        }
        public int SolutionTypeLevel
        {
            get
            {
                return _mSolutionTypeLevel;
            }
            set
            {
                _mSolutionTypeLevel = value;
            }
        }
        public float DifferentialAge
        {
            get
            {
                return _DifferentialAge;
            }
            set
            {
                _DifferentialAge = value;
            }
        }

        /// <summary>
        /// Builds the whole frame in backBuffer and copies it with a single DrawImage call. The
        /// buffer is cleared to BackColor first because it still holds the previous frame's pixels.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // The buffer is created on the first paint; after a resize the old bitmap is disposed
            // before one of the new size is made.
            if (backBuffer == null)
                backBuffer = new Bitmap(this.Width, this.Height);
            else if (backBuffer.Width != this.Width || backBuffer.Height != this.Height)
            {
                backBuffer.Dispose();
                backBuffer = new Bitmap(this.Width, this.Height);
            }

            Graphics graph = Graphics.FromImage(backBuffer);

            graph.Clear(this.BackColor);

            DrawIndicator(graph, this.Width, this.Height);

            e.Graphics.DrawImage(backBuffer, 0, 0);
            graph.Dispose();
        }

        /// <summary>
        /// Draws the icon in a 16-by-16 unit design space scaled by ratio, then writes the caption
        /// and age to its right, starting at x = 17 units.
        /// </summary>
        private void DrawIndicator(Graphics graph, int width, int height)
        {
            double ratio = 1;

            // Only on Windows CE is the drawing scaled to screen width, with 240 pixels giving
            // scale 1: a 480-pixel-wide screen gives ratio 2, so the crosshair centre at 8 units
            // lands at x = 16. On any other platform ratio stays 1.
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                Screen ps = Screen.PrimaryScreen;
                ratio = ps.Bounds.Width / (double)(8 * 30);
            }

            Pen blackPen = new Pen(Color.Black);
            Brush whiteBrush = new SolidBrush(Color.White);

            switch (_mSolutionTypeLevel)
            {
                // Level 0 draws a triangle from three lines.
                case 0:
                    graph.DrawLine(blackPen, (int)(8 * ratio), (int)(4 * ratio), (int)(2 * ratio), (int)(18 * ratio));
                    graph.DrawLine(blackPen, (int)(8 * ratio), (int)(4 * ratio), (int)(14 * ratio), (int)(18 * ratio));
                    graph.DrawLine(blackPen, (int)(2 * ratio), (int)(18 * ratio), (int)(14 * ratio), (int)(18 * ratio));
                    break;
                // Levels 1 and 10 draw the crosshair with a hollow centre square but no ring.
                case 1:
                case 10:
                    graph.DrawLine(blackPen, 0, (int)(10 * ratio), (int)(16 * ratio), (int)(10 * ratio));
                    graph.DrawLine(blackPen, (int)(8 * ratio), (int)(2 * ratio), (int)(8 * ratio), (int)(18 * ratio));
                    graph.DrawRectangle(blackPen, (int)(6 * ratio), (int)(8 * ratio), (int)(4 * ratio), (int)(4 * ratio));
                    graph.FillRectangle(whiteBrush, (int)(7 * ratio), (int)(9 * ratio), (int)(3 * ratio), (int)(3 * ratio));
                    break;
                case 2:
                case 3:
                case 4:
                case 9:
                    // When Convergence is 2, neither case matches, so only the crosshair is drawn.
                    switch (Convergence)
                    {
                        case 0:
                            graph.DrawEllipse(blackPen, 0, (int)(2 * ratio), (int)(16 * ratio), (int)(16 * ratio));
                            break;
                        case 1:
                            graph.DrawEllipse(blackPen, (int)(3 * ratio), (int)(5 * ratio), (int)(10 * ratio), (int)(10 * ratio));
                            break;
                    }

                    graph.DrawLine(blackPen, 0, (int)(10 * ratio), (int)(16 * ratio), (int)(10 * ratio));
                    graph.DrawLine(blackPen, (int)(8 * ratio), (int)(2 * ratio), (int)(8 * ratio), (int)(18 * ratio));
                    graph.DrawRectangle(blackPen, (int)(6 * ratio), (int)(8 * ratio), (int)(4 * ratio), (int)(4 * ratio));
                    graph.FillRectangle(whiteBrush, (int)(7 * ratio), (int)(9 * ratio), (int)(3 * ratio), (int)(3 * ratio));

                    // Incrementing here makes repaints cycle through 0, 1, 2, 0 and so on; three
                    // repaints in a row show the large ring, then the small ring, then no ring.
                    Convergence++;
                    if (Convergence >= 3)
                    {
                        Convergence = 0;
                    }
                    break;
                // Levels 5 and 6 always draw the full ring with the crosshair, whatever
                // Convergence holds; level 7 draws the ring alone, and any unlisted level draws no
                // icon.
                case 5:
                case 6:
                    graph.DrawEllipse(blackPen, 0, (int)(2 * ratio), (int)(16 * ratio), (int)(16 * ratio));
                    graph.DrawLine(blackPen, 0, (int)(10 * ratio), (int)(16 * ratio), (int)(10 * ratio));
                    graph.DrawLine(blackPen, (int)(8 * ratio), (int)(2 * ratio), (int)(8 * ratio), (int)(18 * ratio));
                    graph.DrawRectangle(blackPen, (int)(6 * ratio), (int)(8 * ratio), (int)(4 * ratio), (int)(4 * ratio));
                    graph.FillRectangle(whiteBrush, (int)(7 * ratio), (int)(9 * ratio), (int)(3 * ratio), (int)(3 * ratio));
                    break;
                case 7:
                    graph.DrawEllipse(blackPen, 0, (int)(2 * ratio), (int)(16 * ratio), (int)(16 * ratio));
                    break;
            }

            Brush blackBrush = new SolidBrush(Color.Black);
            String s = "";

            // The old font is kept so it can be disposed once the switch replaces it. For an
            // unlisted level such as 8, the font is unchanged, nothing is disposed and the caption
            // stays empty.
            Font oldFont = font;
            switch (_mSolutionTypeLevel)
            {
                case 0:
                    s = Properties.Resources.Txt_Solution_exp_Fix;
                    font = new Font("Segoe UI", 8, FontStyle.Regular);
                    break;
                case 1:
                    s = Properties.Resources.Txt_Solution_exp_Int;
                    font = new Font("Segoe UI", 8, FontStyle.Regular);
                    break;
                case 2:
                    s = Properties.Resources.Txt_Solution_exp_Float;
                    font = new Font("Segoe UI", 8, FontStyle.Regular);
                    break;
                case 3:
                    s = Properties.Resources.Txt_Solution_exp_RTD;
                    font = new Font("Segoe UI", 8, FontStyle.Regular);
                    break;
                case 4:
                    s = Properties.Resources.Txt_Solution_exp_WAAS;
                    font = new Font("Segoe UI", 8, FontStyle.Regular);
                    break;
                case 5:
                    s = Properties.Resources.Txt_Solution_exp_Unkown;
                    font = new Font("Segoe UI", 8, FontStyle.Regular);
                    break;
                case 6:
                    s = Properties.Resources.Txt_Solution_exp_Single;
                    font = new Font("Segoe UI", 8, FontStyle.Regular);
                    break;
                case 7:
                    s = Properties.Resources.Txt_Solution_exp_None;
                    font = new Font("Segoe UI", 8, FontStyle.Regular);
                    break;
                case 9:
                    s = Properties.Resources.Txt_Solution_exp_PPPF;
                    font = new Font("Segoe UI", 8, FontStyle.Regular);
                    break;
                case 10:
                    s = Properties.Resources.Txt_Solution_exp_PPPI;
                    font = new Font("Segoe UI", 8, FontStyle.Regular);
                    break;
            }

            if (oldFont != font) oldFont.Dispose();
            graph.DrawString(s, font, blackBrush, (int)(17 * ratio), 0);

            // The age is formatted with one decimal place, so 3.46 becomes "3.5", and is drawn
            // from half the control height downward.
            float DifferentialAge = this.DifferentialAge;
            s = DifferentialAge.ToString("0.0");

            graph.DrawString(s, font, blackBrush, (int)(17 * ratio), height / 2);

            // The pen and brushes are created on every paint and released here.
            blackPen.Dispose();
            blackBrush.Dispose();
            whiteBrush.Dispose();
        }

        void ctlSolutionTypeIndicator_Click(object c, EventArgs e)
        { 
        }

        #region " Component Designer generated code "
        /// <summary>
        /// Releases the designer container only on explicit disposal, then lets the base control
        /// free its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the default 38-by-38 size and attaches the click handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Name = "SnapTypeIndicator";
            this.Size = new System.Drawing.Size(38, 38);
            this.Click += new EventHandler(this.ctlSolutionTypeIndicator_Click);
            this.ResumeLayout(false);

        }


        #endregion
    }
}
