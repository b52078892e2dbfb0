/*
 * A PictureBox-based picker that turns a pointer position on a wheel bitmap into a hue and
 * saturation, and turns an HSB value back into a marker position. The wheel's center and radius
 * are 91 pixels times a screen ratio. On Windows CE that ratio is the screen width divided by
 * BasicScreenWidth, and a ratio above 1 selects the larger bitmap. A left-button press or drag
 * goes through SetPointAndGetPos, which moves the marker and assigns ColorCurrent, raising
 * ColorChanged. SetPoint works the other way and leaves the event unraised. All drawing happens in
 * OnPaintBackground through a cached off-screen bitmap.
 */
namespace QUADATIA.UI.Controls {
      using System;
      using System.Drawing;
      using System.Drawing.Imaging;
      using System.Windows.Forms;
      using QUADATIA.UI.Drawing;

      /// <summary>
      /// A color wheel used to pick a color by hue and saturation.
      /// </summary>
      public class MyColorWheel : PictureBox {
            /// <summary>
            /// Marker center in client pixels. The previous position is kept so invalidation can
            /// repaint both the old and the new marker.
            /// </summary>
            private Point m_Point;
            private Point m_PointOld;
            /// <summary>
            /// Off-screen composition buffer, created on first paint and recreated whenever the
            /// control size changes.
            /// </summary>
            private Image m_ImgWheel;
            private Color m_ColorCurrent = Color.Black;
            /// <summary>
            /// Stays 1 except on Windows CE, so the 91-pixel geometry is unscaled elsewhere.
            /// </summary>
            private double m_ScreenRatio = 1;
            /// <summary>
            /// The reference screen width used to compute the screen ratio.
            /// </summary>
            public static double BasicScreenWidth = 240;

            /// <summary>
            /// The ColorChanged event handler.
            /// </summary>
            /// <param name="Color">
            /// Returns the new color.
            /// </param>
            public delegate void ColorChangedHandler(Color Color);

            ///<summary>
            ///Gets or sets the color.
            ///</summary>
            public Color ColorCurrent {
                  get {
                        return m_ColorCurrent;
                  }
                  set {
                        // Only the stored value is guarded: the event below fires on every
                        // assignment, even when the color is unchanged.
                        if(value != m_ColorCurrent) {
                              m_ColorCurrent = value;
                        }
                        if(ColorChangedEvent != null) {
                              ColorChangedEvent(m_ColorCurrent);
                        }
                  }
            }

            private new Image Image {
                  get {
                        return base.Image;
                  }
            }

            /// <summary>
            /// Backing delegate for ColorChanged. It is null while nothing is subscribed, which the
            /// setter checks for.
            /// </summary>
            private ColorChangedHandler ColorChangedEvent;

            /// <summary>
            /// Called when the color is changed.
            /// </summary>
            public event ColorChangedHandler ColorChanged {
                  add {
                        ColorChangedEvent = (ColorChangedHandler) Delegate.Combine(ColorChangedEvent, value);
                  }
                  remove {
                        ColorChangedEvent = (ColorChangedHandler) Delegate.Remove(ColorChangedEvent, value);
                  }
            }

            /// <summary>
            /// Initilizes a new instance of the MyColorWheel control.
            /// </summary>
            public MyColorWheel() {
                  if(Environment.OSVersion.Platform == PlatformID.WinCE) {
                        // Example: a 480-pixel-wide screen gives 480 / 240 = 2. The division is
                        // done in double because BasicScreenWidth is a double.
                        m_ScreenRatio = Screen.PrimaryScreen.Bounds.Width / BasicScreenWidth;
                  }
                  if(m_ScreenRatio > 1) {
                        base.Image = UI.Properties.Resources.ColorWheel_Big;
                  } else {
                        base.Image = UI.Properties.Resources.ColorWheel;
                  }
                  // The marker starts at the wheel center, e.g. (182,182) when the ratio is 2.
                  // Casting to int truncates fractional centers.
                  m_Point = new Point((int)(91 * m_ScreenRatio), (int)(91 * m_ScreenRatio));
                  m_PointOld = m_Point;
            }

            /// <summary>
            /// Repaints only the bounding box of the old and new marker. The marker spans x-2 to
            /// x+2 inclusive, so the box is grown by 2 on each side plus one. Example: old (91,91)
            /// and new (100,80) give Rectangle(89,78,14,16).
            /// </summary>
            private void InvalidatePoint(Point Point) {
                  m_PointOld = m_Point;
                  m_Point = Point;

                  int intLeft = Math.Min(m_PointOld.X, m_Point.X);
                  int intTop = Math.Min(m_PointOld.Y, m_Point.Y);
                  int intW = Math.Max(m_PointOld.X, m_Point.X) - intLeft;
                  int intH = Math.Max(m_PointOld.Y, m_Point.Y) - intTop;
                  Invalidate(new Rectangle(intLeft - 2, intTop - 2, intW + 5, intH + 5));
            }

            /// <summary>
            /// Sets the point by a specified HSB Color value.
            /// </summary>
            /// <param name="Color">
            /// The HSB Color value
            /// </param>
            public void SetPoint(HSBColor Color) {
                  double dblAngleRadians;
                  double dblRadiusRatio;
                  int intX;
                  int intY;

                  // Hue in degrees becomes radians, e.g. 90 becomes PI/2.
                  dblAngleRadians = (Color.H / 360d) * Math.PI * 2;
                  // Saturation 0–100 times 0.91 gives a radius of up to 91 base pixels, which is
                  // then scaled. Example: H=0, S=100, ratio 1 gives radius 91 and point (182,91).
                  dblRadiusRatio =
                      (Color.S * 0.91) * m_ScreenRatio;

                  intX =
                      (int)(Math.Round(Math.Cos(dblAngleRadians) * dblRadiusRatio)
                      + (int)(91 * m_ScreenRatio));
                  intY =
                      (int)(Math.Round(Math.Sin(dblAngleRadians) * dblRadiusRatio)
                      + (int)(91 * m_ScreenRatio));
                  InvalidatePoint(new Point(intX, intY));
                  // Assigns the field directly, so ColorChanged is not raised for programmatic
                  // changes.
                  m_ColorCurrent = HSBColor.ToRGB(Color);
            }

            /// <summary>
            /// Raises the System.Windows.Forms.Control.Paint event.
            /// </summary>
            /// <param name="Event">
            /// An System.Windows.Forms.PaintEventArgs that contains the event data.
            /// </param>
            protected override void OnPaint(PaintEventArgs Event) {
            }

            /// <summary>
            /// Called to refresh the wheel area.
            /// </summary>
            /// <param name="Event">
            /// The paint event argument.
            /// </param>
            protected override void OnPaintBackground(PaintEventArgs Event) {
                  Rectangle objClientRect;
                  Graphics objGraph;
                  Graphics objTempGraph;

                  // Whole-control rectangle, used as both the fill area and the draw target.
                  objClientRect = new Rectangle(0, 0, this.Width, this.Height);
                  objGraph = Event.Graphics;

                  if(m_ImgWheel == null) {
                        m_ImgWheel = new Bitmap(this.Width, this.Height);
                  }

                  if(m_ImgWheel.Width != this.Width || m_ImgWheel.Height != this.Height) {
                        m_ImgWheel.Dispose();
                        m_ImgWheel = new Bitmap(this.Width, this.Height);
                  }

                  objTempGraph = Graphics.FromImage(m_ImgWheel);

                  // Fill with BackColor first, so the wheel's black pixels, made transparent
                  // below, show the background.
                  using(SolidBrush objBrush = new SolidBrush(this.BackColor)) {
                        objTempGraph.FillRectangle(objBrush, objClientRect);
                  }

                  ImageAttributes objImgAttr = new ImageAttributes();
                  // Pure black in the wheel bitmap is treated as transparent.
                  objImgAttr.SetColorKey(Color.Black, Color.Black);

                  // Copies the bitmap's top-left Width×Height pixels one-to-one without scaling,
                  // so the bitmap's layout decides where the wheel sits relative to the computed
                  // center.
                  objTempGraph.DrawImage(base.Image,
                      objClientRect, 0, 0, this.Width, this.Height,
                      GraphicsUnit.Pixel, objImgAttr);

                  using(Pen objPen = new Pen(Color.Black)) {
                        objTempGraph.DrawRectangle(objPen,
                            m_Point.X - 2, m_Point.Y - 2, 4, 4);
                  }

                  // The finished composite goes to the screen in a single draw, so the wheel and
                  // marker appear together.
                  objGraph.DrawImage(m_ImgWheel,
                      ClientRectangle, objClientRect, GraphicsUnit.Pixel);

                  objTempGraph.Dispose();
            }

            private void SetPointAndGetPos(int X, int Y) {
                  double dblX;
                  double dblY;
                  double dblRadius;
                  double dblAngleRadians;

                  int intH;
                  int intS;

                  // Offset from the wheel center, in the same truncated pixels that SetPoint uses.
                  dblX = X - (int)(91 * m_ScreenRatio);
                  dblY = Y - (int)(91 * m_ScreenRatio);

                  dblRadius = Math.Sqrt(dblX * dblX + dblY * dblY);

                  // Points on or beyond the rim are ignored: the marker stays put and no event
                  // fires.
                  if(dblRadius >= (91 * m_ScreenRatio)) {
                        return;
                  }

                  dblAngleRadians = Math.Atan2(dblY, dblX);
                  // Atan2 returns -PI to PI; adding 2PI maps this to 0 to 2PI. Because screen y
                  // grows downward, hue increases clockwise, which matches SetPoint's use of Sin.
                  if(dblAngleRadians < 0) {
                        dblAngleRadians += Math.PI * 2;
                  }

                  // Example with ratio 1: X=91, Y=136 gives dx 0, dy 45, angle PI/2, so H=90 and
                  // S=(int)(45/91*100)=49.
                  intH = (int)((dblAngleRadians / (Math.PI * 2)) * 360);
                  // Saturation is capped at 100: the radius over the scaled wheel radius, as
                  // SetPoint maps it back.
                  intS =
                      (int)Math.Min(100d, dblRadius / (91 * m_ScreenRatio) * 100d);
                  InvalidatePoint(new Point(X, Y));
                  // Brightness is fixed at 100. Going through the property, rather than the field,
                  // raises ColorChanged.
                  ColorCurrent = HSBColor.ToRGB(HSBColor.FromHSB(intH, intS, 100));
            }

            /// <summary>
            /// Raises the System.Windows.Forms.Control.MouseDown event.
            /// </summary>
            /// <param name="Event">
            /// A System.Windows.Forms.MouseEventArgs that contains the event data.
            /// </param>
            protected override void OnMouseDown(MouseEventArgs Event) {
                  // The base call runs first, so MouseDown subscribers see the event before the
                  // color changes.
                  base.OnMouseDown(Event);
                  if(Event.Button == MouseButtons.Left) {
                        SetPointAndGetPos(Event.X, Event.Y);
                  }
            }

            /// <summary>
            /// Raises the System.Windows.Forms.Control.MouseMove event.
            /// </summary>
            /// <param name="Event">
            /// A System.Windows.Forms.MouseEventArgs that contains the event data.
            /// </param>
            protected override void OnMouseMove(MouseEventArgs Event) {
                  base.OnMouseMove(Event);
                  // During a move, Button reports the held button, so dragging with the left
                  // button keeps tracking the color.
                  if(Event.Button == MouseButtons.Left) {
                        SetPointAndGetPos(Event.X, Event.Y);
                  }
            }
      }
}
