/*
 * Paints a one-pixel frame around a control and cuts each corner with a small diagonal step so the
 * frame looks rounded against the parent. Both static DrawBorder overloads follow the same order.
 * They draw the edges, then add a pixel just inside each corner, then repaint the outer corner
 * pixels in the parent's BackColor. A control without a parent gets a plain square frame instead.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
namespace QUADATIA.UI.Drawing
{
    public class RoundBorder
    {
        public RoundBorder()
        {
            QfiN5FT7E4NUcVPTDV.OYUtqNw3mq803Jskbx.m7YRIpdYPgJeX();
        }
        /// <summary>
        /// Draws at origin 0,0 up to Width-1 and Height-1, so the frame lands on the host's
        /// outermost pixel ring when g covers the host's area.
        /// </summary>
        public static void DrawBorder(Graphics g, Control host, Color borderColor)
        {
            Pen borderPen = null, parentPen = null;
            borderPen = new Pen(borderColor);
            // Without a parent there is no background colour to blend the corners into, so only
            // the square frame is drawn and the pen released.
            if (host.Parent == null)
            {
                g.DrawRectangle(borderPen, 0, 0, host.Width - 1, host.Height - 1);
                borderPen.Dispose();
                return;
            }
            g.DrawRectangle(borderPen, 0, 0, host.Width - 1, host.Height - 1);
            g.DrawLine(borderPen, 0, 1, 1, 1);
            g.DrawLine(borderPen, host.Width - 2, 1, host.Width - 1, 1);
            g.DrawLine(borderPen, 0, host.Height - 2, 1, host.Height - 2);
            g.DrawLine(borderPen, host.Width - 2, host.Height - 2, host.Width - 1, host.Height - 2);
            // These parent-colour lines must come after the border lines so they win at shared
            // pixels. At the top-left, the frame and inner line colour (0,0), (1,0), (0,1) and
            // (1,1). The next two lines repaint (0,0), (1,0) and (0,1), leaving (1,1) as the
            // diagonal step.
            parentPen = new Pen(host.Parent.BackColor);
            g.DrawLine(parentPen, 0, 0, 0, 1);
            g.DrawLine(parentPen, 0, 0, 1, 0);
            g.DrawLine(parentPen, host.Width - 1, 0, host.Width - 1, 1);
            g.DrawLine(parentPen, host.Width - 1, 0, host.Width - 2, 0);
            g.DrawLine(parentPen, 0, host.Height - 1, 0, host.Height - 2);
            g.DrawLine(parentPen, 0, host.Height - 1, 1, host.Height - 1);
            g.DrawLine(parentPen, host.Width - 2, host.Height - 1, host.Width - 1, host.Height - 1);
            g.DrawLine(parentPen, host.Width - 1, host.Height - 2, host.Width - 1, host.Height - 1);
            parentPen.Dispose();
            borderPen.Dispose();
        }
        /// <summary>
        /// When DrawDown is true, the pens swap so the top and left edges are dark and the bottom
        /// and right edges are light, which gives a pressed look. When it is false, the frame looks
        /// raised.
        /// </summary>
        public static void DrawBorder(Graphics g, Control host, Color lightColor, Color darkColor, bool DrawDown)
        {
            Pen blackPen = null, topLeftPen = null, bottomRightPen = null, parentPen = null;
            blackPen = new Pen(Color.Black);
            // With no parent, lightColor, darkColor and DrawDown are ignored and a black square
            // frame is drawn.
            if (host.Parent == null)
            {
                g.DrawRectangle(blackPen, 0, 0, host.Width - 1, host.Height - 1);
                blackPen.Dispose();
                return;
            }
            if (DrawDown)
            {
                topLeftPen = new Pen(darkColor);
                bottomRightPen = new Pen(lightColor);
            }
            else
            {
                topLeftPen = new Pen(lightColor);
                bottomRightPen = new Pen(darkColor);
            }
            g.DrawLine(topLeftPen, 0, 0, host.Width - 1, 0);
            g.DrawLine(topLeftPen, 0, 0, 0, host.Height - 1);
            g.DrawLine(bottomRightPen, 0, host.Height - 1, host.Width - 1, host.Height - 1);
            g.DrawLine(bottomRightPen, host.Width - 1, 0, host.Width - 1, host.Height - 1);
            g.DrawLine(topLeftPen, 0, 1, 1, 1);
            g.DrawLine(topLeftPen, host.Width - 2, 1, host.Width - 1, 1);
            g.DrawLine(bottomRightPen, 0, host.Height - 2, 1, host.Height - 2);
            g.DrawLine(bottomRightPen, host.Width - 2, host.Height - 2, host.Width - 1, host.Height - 2);
            // This is the same corner cut as the single-colour overload, done last so it
            // overwrites the light and dark edge pixels at each corner.
            parentPen = new Pen(host.Parent.BackColor);
            g.DrawLine(parentPen, 0, 0, 0, 1);
            g.DrawLine(parentPen, 0, 0, 1, 0);
            g.DrawLine(parentPen, host.Width - 1, 0, host.Width - 1, 1);
            g.DrawLine(parentPen, host.Width - 1, 0, host.Width - 2, 0);
            g.DrawLine(parentPen, 0, host.Height - 1, 0, host.Height - 2);
            g.DrawLine(parentPen, 0, host.Height - 1, 1, host.Height - 1);
            g.DrawLine(parentPen, host.Width - 2, host.Height - 1, host.Width - 1, host.Height - 1);
            g.DrawLine(parentPen, host.Width - 1, host.Height - 2, host.Width - 1, host.Height - 1);
            parentPen.Dispose();
            topLeftPen.Dispose();
            bottomRightPen.Dispose();
            blackPen.Dispose();
        }
    }
}
