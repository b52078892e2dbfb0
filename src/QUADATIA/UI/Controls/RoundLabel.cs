/*
 * A label with a rounded border that draws its whole look in the background paint step, leaving
 * the normal paint step empty. Each repaint draws into a bitmap shared by all instances: it is
 * filled with BackColor, given the border from RoundBorder, has Text drawn centred in ForeColor,
 * and is then copied onto the control.
 */
using System.Drawing;
using System.Windows.Forms;
using QUADATIA.UI.Drawing;

namespace QUADATIA.UI.Controls
{
    public class RoundLabel : Control
    {
        /// <summary>
        /// Shared by every RoundLabel and reused across repaints.
        /// </summary>
        private static Bitmap bitmap;

        private Color borderColor;

        public new string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
                Invalidate();
            }
        }

        public Color BorderColor
        {
            get
            {
                return borderColor;
            }
            set
            {
                borderColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Left empty so that base painting, including raising the Paint event, does not run.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // If the shared bitmap is too short or too narrow, it is replaced at exactly this
            // control's size. For example, 100x20 becomes 80x30 for an 80x30 control.
            if (bitmap == null || bitmap.Height < Height || bitmap.Width < Width)
            {
                if (bitmap != null)
                {
                    bitmap.Dispose();
                }
                bitmap = new Bitmap(Width, Height);
            }
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(BackColor);
                RoundBorder.DrawBorder(graphics, this, borderColor);
                using (Brush brush = new SolidBrush(ForeColor))
                {
                    SizeF sizeF = e.Graphics.MeasureString(Text, Font);
                    // The text is centred. With Width 100 and a text width of 40, x is (100 - 40)
                    // / 2 = 30.
                    graphics.DrawString(Text, Font, brush, (float)((Width - sizeF.Width) / 2.0), (float)((Height - sizeF.Height) / 2.0));
                }
                e.Graphics.DrawImage(bitmap, 0, 0);
            }
        }

        public RoundLabel()
        {
            DoubleBuffered = true;
            // Repaints the whole control on resize, so the centring and border follow the new
            // size.
            SetStyle(ControlStyles.ResizeRedraw, value: true);
            borderColor = Color.Black;
        }
    }
}
