/*
 * Draws a battery outline whose filled part rises with Voltage, read as a percent of the usable
 * height, and shows the value in a message box on click. Setting Voltage repaints at once; the
 * drawing is done in OnPaintBackground into a bitmap cached to the control's size and then copied
 * onto the screen in one call.
 */
using QYCtskYYTMUnv6kFkx;
using QUADATIA.UI.Properties;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUADATIA.UI.Controls
{
	public partial class ctlReceiverBatteryStatusIndicator : UserControl
	{
		public int _mVoltage;

		public bool IsReceive = true;

		public string Description = string.Empty;

		private Bitmap _bufferBitmap;

		public int Voltage
		{
			get
			{
				return _mVoltage;
			}
			set
			{
				_mVoltage = value;
				// Refresh repaints synchronously, so the new level shows without waiting for the
				// next paint.
				Refresh();
			}
		}

		public ctlReceiverBatteryStatusIndicator()
		{
			InitializeComponent();
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			if (_bufferBitmap == null)
			{
				_bufferBitmap = new Bitmap(Width, Height);
			}
			else if (_bufferBitmap.Width != Width || _bufferBitmap.Height != Height)
			{
				_bufferBitmap.Dispose();
				_bufferBitmap = new Bitmap(Width, Height);
			}
			Graphics graphics = Graphics.FromImage(_bufferBitmap);
			graphics.Clear(BackColor);
			DrawBattery(graphics, Width, Height);
			e.Graphics.DrawImage(_bufferBitmap, 0, 0);
			graphics.Dispose();
		}

		private void DrawBattery(Graphics graphics, int width, int height)
		{
			Pen pen = new Pen(Color.Black);
			Brush brush = new SolidBrush(Color.Black);
			double voltage = Voltage;
			// With height 45 and Voltage 50: fillHeight is 20, top is 25, and the bar drawn is 18
			// pixels tall.
			int fillHeight = (int)((height - 5) * voltage / 100.0);
			int top = height - fillHeight;
			graphics.DrawRectangle(pen, width / 2 - 1, 1, 3, 2);
			graphics.DrawRectangle(pen, 1, 3, width - 2, height - 4);
			graphics.FillRectangle(brush, 3, top, width - 5, fillHeight - 2);
			pen.Dispose();
			brush.Dispose();
		}

		private void ctlReceiverBatteryStatusIndicator_Click(object sender, EventArgs e)
		{
			// IsReceive picks the message prefix: the Description field or the receiver battery
			// resource string.
			if (!IsReceive)
			{
				MessageBox.Show(Description + Voltage.ToString() + zknZTFfbrmMUcYYSbg.T7G3EJEXGC(3336));
				return;
			}
			string text = Properties.Resources.Msg_ReceiverBatterystatus;
			int num = Voltage;
			MessageBox.Show(text + num.ToString() + zknZTFfbrmMUcYYSbg.T7G3EJEXGC(3336));
		}
	}
}
