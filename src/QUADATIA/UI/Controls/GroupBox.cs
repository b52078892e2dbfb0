/*
 * A container control that paints its own two-tone frame with the caption set into the top edge.
 * The setup method turns the border style and background colour into a light and a dark border
 * colour and stores them in fields. Setting BackColor or BorderStyle reruns setup, and OnPaint
 * reads the stored colours on every repaint. Changing Text only invalidates, because the colours
 * do not depend on the caption.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using QUADATIA.UI.Drawing;

namespace QUADATIA.UI.Controls {
    public class GroupBox : ContainerControl {
        private Color borderwhite;
        private Color borderShadow;
        private BorderStyleType borderStyle;

        private System.ComponentModel.IContainer components;
        public enum BorderStyleType {
            Standard = 0,
            Shadow = 1,
            Contrast = 2
        }
        public override Color BackColor {
          get {
            return base.BackColor;
          }
          set {
            base.BackColor = value;
            setup();
          }
        }

        public override string Text {
          get {
            return base.Text;
          }
          set {
            base.Text = value;
            Invalidate();
          }
        }
        public BorderStyleType BorderStyle {
          get {
            return borderStyle;
          }
          set {
            borderStyle = value;
            setup();
            Refresh();
          }
        }

        public GroupBox() {
            QUADATIA.UI.Optimizations.Optimizator.init();
            InitializeComponent();
            BackColor = SystemColors.Control;
            ForeColor = SystemColors.ControlText;
            setup();
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            // With no caption a non-empty sample string is measured, so the frame's top edge sits
            // at the same height with or without text.
            String tempText = ((Text == string.Empty) ? "0Ng" : Text);
            SizeF tempSize = e.Graphics.MeasureString(tempText, Font);

            Size sz = tempSize.ToSize();
            // Height 15.2 gives (15.2 + .99999) / 2 = 8.1, truncated to 8, so the top edge runs
            // about through the middle of the caption line.
            int d = (int)((tempSize.Height + .99999) / 2);
            Pen shadowPen = new Pen(borderShadow);
            Pen p = new Pen(borderwhite);

            // The dark rectangle is drawn first, and the light lines one pixel inside it and along
            // the bottom and right edges give the two-tone look.
            e.Graphics.DrawRectangle(shadowPen, 0, d, Width - 2, Height - d - 2);

            // The caption starts d + 5 pixels from the left and is centred vertically on the top
            // edge at y = d.
            Point o = new Point(d + 5, d - sz.Height / 2);
            e.Graphics.DrawLine(p, 1, d + 1, 1, Height - 3);
            e.Graphics.DrawLine(p, 1, d + 1, Width - 3, d + 1);
            e.Graphics.DrawLine(p, 0, Height - 1, Width - 1, Height - 1);
            e.Graphics.DrawLine(p, Width - 1, Height - 1, Width - 1, d);
            shadowPen.Dispose();
            p.Dispose();
            if (Text != string.Empty) {
              SolidBrush b = new SolidBrush(BackColor);
              try {
                // Filling with BackColor, one pixel wider on each side, blanks the frame lines
                // behind the caption before the text is drawn.
                e.Graphics.FillRectangle(b, o.X - 1, o.Y, sz.Width + 2, sz.Height);
                b.Color = ForeColor;
                e.Graphics.DrawString(Text, Font, b, o.X, o.Y);
              }
              finally {
                if (b != null) b.Dispose();
              }
            }
        }

        private void setup() {
            switch (borderStyle) {
                case BorderStyleType.Standard:
                    LabColor col = LabColor.FromRGB(BackColor);
                    // Only Lab lightness changes, so the hue is kept: L = 80 gives a highlight of
                    // about 80 + 20 × 0.7071 ≈ 94.1 and a shadow of about 80 − 56.6 ≈ 23.4.
                    borderwhite = LabColor.ToRGB(LabColor.FromLAB(col.L + (100 - col.L) * 0.70710678, col.A, col.B));
                    borderShadow = LabColor.ToRGB(LabColor.FromLAB(col.L - col.L * 0.70710678, col.A, col.B));
                    break;
                case BorderStyleType.Shadow:
                    borderwhite = Color.Gray;
                    borderShadow = Color.Black;
                    break;
                case BorderStyleType.Contrast:
                    borderwhite = Color.White;
                    borderShadow = Color.Black;
                    break;
                // Any other value keeps the colours from the previous call.
                default:
                    break;
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
        }
    }
}
