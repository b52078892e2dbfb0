/*
 * A Windows Forms control that draws a small battery icon whose fill height and colour follow an
 * integer status flag, and shows a message describing that flag when clicked. Setting Voltage
 * stores the flag, advances a four-step counter whenever the value is 8, and repaints. All drawing
 * happens in OnPaintBackground, which renders into a cached bitmap through DrawIndicator and
 * copies it to the screen. GetPowerStatusDescription is static and maps the same flag values to
 * resource strings.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QUADATIA.UI.Controls
{
    public class ctlPPCBatteryStatusIndicator : UserControl
    {
        #region [Variables]
        /// <summary>
        /// Step counter kept in 0..3, used to grow the orange fill while the flag is 8; four
        /// successive sets of 8 starting from 0 give 1, 2, 3, 0.
        /// </summary>
        int spanFlag = 0;
        int batteryFlag = 0;
        /// <summary>
        /// Offscreen bitmap reused between paints and replaced only when the control size changes.
        /// </summary>
        Bitmap bmp = null;

        private System.ComponentModel.IContainer components;
        #endregion [Variables]

        #region [Constructors]
        /// <summary>
        /// Constructor
        /// </summary>
        public ctlPPCBatteryStatusIndicator()
        {            

            InitializeComponent();            

        }
        #endregion //Contructor

        #region [Properties]
        /// <summary>
        /// Battery Voltage
        /// </summary>
        public int Voltage
        {
            set
            {
                batteryFlag = value;

                // Only a value of 8 advances the counter; other values leave it unchanged, so the
                // next 8 continues from where it stopped.
                if (value == 8)
                    this.spanFlag++;

                // Wrapping keeps spanFlag at or below 3, so power * spanFlag / 3 in DrawIndicator
                // never exceeds the full fill height.
                spanFlag = spanFlag % 4;

                Refresh();
            }
            get
            {
                return this.batteryFlag;
            }
        }
        #endregion [Properties]

        #region [Methods]
        /// <summary>
        /// Paint event
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            Graphics g;

            if (bmp == null)
            {
                bmp = new Bitmap(this.Width, this.Height);
            }
            else if (bmp.Width != this.Width || bmp.Height != this.Height)
            {
                bmp.Dispose();

                bmp = new Bitmap(this.Width, this.Height);
            }

            g = Graphics.FromImage(bmp);

            g.Clear(this.BackColor);

            this.DrawIndicator(g, this.Width, this.Height);

            // The frame is composed fully in the bitmap and then copied to the control in a single
            // DrawImage call.
            e.Graphics.DrawImage(bmp, 0, 0);

            g.Dispose();
        }

        /// <summary>
        /// Draw 
        /// </summary>
        /// <param name="g"></param>
        /// <param name="w"></param>
        /// <param name="h"></param>
        private void DrawIndicator(Graphics g, int w, int h)
        {
            Brush dotBrush;
            Pen borderPen;
            int value;
            // Four pixels are taken off the height for the tab above the body. With the default
            // 38x38 size, h becomes 34 and power 31; the body is outlined at (1,3), 36 wide and 34
            // tall.
            h -= 4;
            int power = h - 3;
            borderPen = new Pen(Color.Black);
            g.DrawRectangle(borderPen, 1, 3, w - 2, h);

            // Tab
            g.DrawRectangle(borderPen, w / 2 - 1, 1, 3, 2);

            value = this.Voltage;

            switch (value)
            {
                // Flag 4 fills a third (31 / 3 = 10), flag 2 two thirds (62 / 3 = 20), and flag 1
                // the full 31. Flag 3 and any unlisted value fill in the back colour, so the body
                // looks empty. Flag 8 fills power * spanFlag / 3, giving 0, 10, 20, 31 as spanFlag
                // steps.
                case 4:
                    dotBrush = new SolidBrush(Color.Red);
                    power = power / 3;
                    break;
                case 2:
                    dotBrush = new SolidBrush(Color.Yellow);
                    power = power * 2 / 3;
                    break;
                case 1: dotBrush = new SolidBrush(Color.Green); break;
                case 3: dotBrush = new SolidBrush(this.BackColor); break;
                default:
                    if (value == 8)
                    {
                        dotBrush = new SolidBrush(Color.Orange);

                        power = power * spanFlag / 3;
                    }
                    else
                    {
                        dotBrush = new SolidBrush(this.BackColor);
                    }
                    break;
            }

            // The fill is anchored to the bottom: its top is h + 2 - power, so a full fill of 31
            // with h = 34 spans y = 5 to 36.
            g.FillRectangle(dotBrush, 3, h + 2 - power, w - 5, power);

            borderPen.Dispose();
            dotBrush.Dispose();
        }

        /// <summary>
        /// Click event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InfoButton_Click(object sender, EventArgs e)
        {
            // Uses the stored flag, so the text matches the value last assigned to Voltage.
            MessageBox.Show(Properties.Resources.Msg_PPCBatterystatus + (GetPowerStatusDescription(batteryFlag)));
        }

        /// <summary>
        /// get description
        /// </summary>
        /// <param name="flag"></param>
        /// <returns></returns>
        public static string GetPowerStatusDescription(int flag)
        {
            int value = flag;

            // Any value other than 1, 2, 4, 8 or 128 falls through to the unknown text.
            switch (value)
            {
                case 1:
                    {
                        return Properties.Resources.Txt_Battery_High;
                    }
                case 2:
                    {
                        return Properties.Resources.Txt_Battery_Low;
                    }
                case 4:
                    {
                        return Properties.Resources.Txt_Battery_Critical;
                    }
                case 8:
                    {
                        return Properties.Resources.Txt_Battery_Charging;
                    }
                case 128:
                    {
                        return Properties.Resources.Txt_Battery_None;
                    }
                default:
                    {
                        return Properties.Resources.Txt_Battery_Unknown;
                    }

            }
        }
        #endregion //Methods

        #region [Generated members]
        /// <summary> 
        /// Clean all the used resources.
        /// </summary>
        /// <param name="disposing">true if disposal is in progress; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Method used for initial settings
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // IndicatorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Click += new EventHandler(InfoButton_Click);
            this.Name = "BatteryIndicatorControl";
            this.Size = new System.Drawing.Size(38, 38);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion [Generated  members]
    }
}
