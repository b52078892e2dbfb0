/*
 * A small control paints a satellite icon next to a "common/in view" satellite count and a PDOP
 * value. The three public properties only store their values and nothing in their setters
 * repaints, so a caller must invalidate the control to show new numbers. All drawing happens in
 * OnPaintBackground: DrawIndicator renders into a cached bitmap the size of the control, and that
 * bitmap is then copied to the screen in one call.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QUADATIA.UI.Controls
{
  public class ctlSatInViewIndicator : UserControl
  {
    public int _SatInCommon;
    public int _SatInView;
    public double _PDOP;
    private IContainer 容器;
    private Bitmap 工作图纸;
    public ctlSatInViewIndicator()
    {
      this.InitializeComponent();
    }

    public int SatInCommon
    {
      get
      {
        return this._SatInCommon;
      }
      set
      {
        this._SatInCommon = value;
      }
    }

    public int SatInView
    {
      get
      {
        return this._SatInView;
      }
      set
      {
        this._SatInView = value;
      }
    }

    public double PDOP
    {
      get
      {
        return this._PDOP;
      }
      set
      {
        this._PDOP = value;
      }
    }

    protected override void OnPaintBackground(PaintEventArgs e)
    {
      // The bitmap is created on first paint and rebuilt only when the control's size has changed;
      // the old one is disposed first to free its GDI resources.
      if (this.工作图纸 == null)
        this.工作图纸 = new Bitmap(this.Width, this.Height);
      else if (this.工作图纸.Width != this.Width || this.工作图纸.Height != this.Height)
      {
        this.工作图纸.Dispose();
        this.工作图纸 = new Bitmap(this.Width, this.Height);
      }
      Graphics graphics = Graphics.FromImage(工作图纸);
      graphics.Clear(this.BackColor);
      this.DrawIndicator(graphics, this.Width, this.Height);
      // Copying the finished frame in a single draw keeps the partly drawn icon from ever reaching
      // the screen.
      e.Graphics.DrawImage(工作图纸, 0, 0);
      graphics.Dispose();
    }

    private void DrawIndicator(Graphics graphics, int width, int height)
    {
      double num1 = 1.0;
      // On Windows CE the icon is scaled by screen width over 240, so a 480-pixel-wide screen
      // gives 2.0 and doubles the bar widths and offsets; elsewhere the scale stays 1.0.
      if (Environment.OSVersion.Platform == PlatformID.WinCE)
      {
        Rectangle bounds = Screen.PrimaryScreen.Bounds;
        num1 = bounds.Width / 240.0;
      }
      Pen pen = new Pen(Color.Black);
      pen.Width = 1f;
      SolidBrush solidBrush = new SolidBrush(Color.Black);
      graphics.FillRectangle(solidBrush, 1, 8, (int) (3.0 * num1), height - 13);
      graphics.FillRectangle(solidBrush, (int) (13.0 * num1), 8, (int) (3.0 * num1), height - 13);
      graphics.DrawLine(pen, 1, (int) (height / 2 + num1), (int) (13.0 * num1), height / 2 + 1);
      graphics.DrawEllipse(pen, (int) (6.0 * num1), (int) (height / 2 - num1), (int) (4.0 * num1), (int) (4.0 * num1));
      graphics.FillEllipse(solidBrush, (int) (6.0 * num1), (int) (height / 2 - num1), (int) (4.0 * num1), (int) (4.0 * num1));
      // The "00" format pads each count to two digits, so 5 and 12 give "05/12".
      string s = this.SatInCommon.ToString("00") + "/" + this.SatInView.ToString("00");
      graphics.DrawString(s, this.Font, solidBrush, (int) (17.0 * num1), 0.0f);
      // PDOP is printed with one decimal, so 2.345 shows as "2.3", starting at mid-height below
      // the count.
      using (Font font = new Font("00", 8f, FontStyle.Regular))
        graphics.DrawString(this.PDOP.ToString("f1"), font, solidBrush, (int) (17.0 * num1), height / 2);
      pen.Dispose();
      solidBrush.Dispose();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.容器 != null)
        this.容器.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.SuspendLayout();
      this.AutoScaleDimensions = new SizeF(96f, 96f);
      this.AutoScaleMode = AutoScaleMode.Dpi;
      this.Name = "ctlSatInViewIndicator";
      this.Size = new Size(38, 38);
      this.ResumeLayout(false);
    }
  }
}
