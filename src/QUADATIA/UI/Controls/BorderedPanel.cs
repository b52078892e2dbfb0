/*
 * A scrollable panel that paints its own frame, adding a title tab when Text is non-empty. The
 * Text setter strips carriage returns and line feeds, stores the result and repaints. With empty
 * Text, OnPaint draws either a flat gray rectangle or a shadow border. Otherwise it draws the tab
 * outline, sized to the measured text, on an offscreen bitmap and masks the area beside the tab
 * with the parent's back color. WorkArea reports the region below a band as tall as the measured
 * text.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using QUADATIA.UI.Drawing;

namespace QUADATIA.UI.Controls
{
    public class BorderedPanel : ScrollableControl
    {
        #region Field
        private bool flatAppearance;
        #endregion

        #region Property
        public Rectangle WorkArea
        {
            get
            {
                Graphics g = this.CreateGraphics();
                SizeF sf = g.MeasureString(this.Text, this.Font);
                g.Dispose();
                // Adding 0.999 before truncating rounds the height up, e.g. 13.2 becomes 14, so
                // the band covers the whole text line.
                return new Rectangle(0, (int)(sf.Height + 0.999), this.Width, this.Height - (int)(sf.Height + 0.999));
            }
        }

        public bool FlatAppearance
        {
            get
            {
                return this.flatAppearance;
            }

            set
            {
                // Repaints only when the value actually changes.
                if (this.flatAppearance != value)
                {
                    this.flatAppearance = value;
                    this.Refresh();
                }
            }
        }
        #endregion

        #region Method
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // The stripped value is stored in base.Text inside OnTextChanged, so the getter
                // never returns line breaks.
                this.OnTextChanged(value);
                this.Refresh();
            }
        }

        private void OnTextChanged(string text)
        {
            // Null and empty are both stored as empty, which sends OnPaint down its untitled
            // branch.
            if (text == null || text == "")
            {
                base.Text = "";
                return;
            }

            string s = text;
            // Each pass removes one break and searches again from the start, so "A\r\nB" becomes
            // "AB".
            int index = s.IndexOfAny(new char[2] { '\r', '\n' });
            while (index != -1)
            {
                s = s.Remove(index, 1);
                index = s.IndexOfAny(new char[2] { '\r', '\n' });
            }

            base.Text = s;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Font font = this.Font;

            if (this.Text.Equals(""))
            {
                if (this.flatAppearance)
                {
                    Pen p = new Pen(Color.Gray);
                    try
                    {
                        using (SolidBrush b = new SolidBrush(this.BackColor))
                        {
                            e.Graphics.FillRectangle(b, this.ClientRectangle);
                        }
                        e.Graphics.DrawRectangle(p, 0, 0, this.Width - 1, this.Height - 1);
                    }
                    finally
                    {
                        p?.Dispose();
                    }
                }
                else
                {
                    Border.FillShadowBorder(e.Graphics, this.BackColor, new Point(0, 0), this.Size, true);
                }

                // Still calls the base so Paint event handlers run.
                base.OnPaint(e);
                return;
            }

            Graphics g = e.Graphics;
            Size clientSize = this.ClientSize;
            // Everything is composed on this bitmap and copied in one DrawImage, which, with the
            // empty OnPaintBackground, avoids flicker.
            Image img = new Bitmap(clientSize.Width, this.ClientSize.Height);
            Graphics wg = Graphics.FromImage(img);

            Color backColor = this.Enabled ? this.BackColor : Color.LightGray;
            SolidBrush brush = new SolidBrush(backColor);
            wg.FillRectangle(brush, this.ClientRectangle);

            SizeF fontSize = wg.MeasureString(this.Text, font);
            // The tab is the text width plus 8 wide, and lr sets its slanted right edge. Example:
            // text 40x14 gives rw 48 and lr 7, so the tab top runs from x 10 to 58 and slopes down
            // to (65, 14).
            int rw = (int)fontSize.Width + 8;
            int th = (int)fontSize.Height;
            int lr = th / 2;
            int right = this.Width - 1;
            int bottom = this.Height - 1;

            Point[] pts = new Point[8]{
                new Point(0, bottom),
                new Point(right, bottom),
                new Point(right, th),
                new Point(10 + rw + lr, th),
                new Point(10 + rw, 0),
                new Point(10, 0),
                new Point(10, th),
                new Point(0, th)
            };

            // Areas above the frame line outside the tab get the parent's color so they look
            // transparent.
            brush.Color = this.Parent.BackColor;
            wg.FillRectangle(brush, 0, 0, 10, th);
            // Widened by one so the mask reaches the last pixel column.
            right++;
            wg.FillPolygon(brush,
                new Point[4]{
                new Point(right, th),
                new Point(10 + rw + lr, th),
                new Point(10 + rw, 0),
                new Point(right, 0)
            });

            if (this.flatAppearance)
            {
                LabColor hslc = LabColor.FromRGB(backColor);
                // Halving lightness gives a darker shade of the back color for the flat border.
                hslc.L /= 2d;
                Pen p = new Pen(LabColor.ToRGB(hslc));

                try
                {
                    wg.DrawLines(p, pts);
                    // DrawLines does not close the path, so the left edge from bottom to th is
                    // drawn here.
                    wg.DrawLine(p, 0, bottom, 0, th);
                }
                finally
                {
                    p?.Dispose();
                }
            }
            else
            {
                Border.DrawShadowBorder(wg, pts, backColor, true);
            }

            brush.Color = this.Enabled ? this.ForeColor : Color.White;
            // Disabled text is drawn white one pixel lower-right, then gray on top, giving an
            // engraved look.
            if (!this.Enabled)
            {
                wg.DrawString(this.Text, font, brush, 18, 4);
                brush.Color = Color.Gray;
            }
            wg.DrawString(this.Text, font, brush, 17, 3);

            g.DrawImage(img, 0, 0);
            img.Dispose();
            brush.Dispose();
            wg.Dispose();

            base.OnPaint(e);
        }

        /// <summary>
        /// Left empty on purpose: OnPaint fills every pixel itself.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Re-applies the line-break stripping to the current Text.
            this.OnTextChanged(this.Text);
            this.Invalidate();
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            this.Refresh();
        }
        #endregion
    }
}
