using QYCtskYYTMUnv6kFkx;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QUADATIA.UI.Controls
{
	public partial class ctlReceiverBatteryStatusIndicator : UserControl
	{
		private IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(ctlReceiverBatteryStatusIndicator));
			SuspendLayout();
			AutoScaleDimensions = new SizeF(96f, 96f);
			AutoScaleMode = AutoScaleMode.Dpi;
			Name = zknZTFfbrmMUcYYSbg.T7G3EJEXGC(3252);
			componentResourceManager.ApplyResources(this, zknZTFfbrmMUcYYSbg.T7G3EJEXGC(3322));
			Click += ctlReceiverBatteryStatusIndicator_Click;
			ResumeLayout(false);
		}
	}
}
