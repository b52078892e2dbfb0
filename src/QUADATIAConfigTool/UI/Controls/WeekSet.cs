/*
 * Shows a row of seven day labels beside a checkbox, and left-clicking a label flips its text
 * colour between black and red. The colour itself is the only record of whether a day is picked.
 * Each label has its own handler with the same logic. Nothing here reads or changes the checkbox.
 */
using System.Drawing;
using System.Windows.Forms;

namespace QUADATIAConfigTool.UI.Controls
{
    public partial class WeekSet : UserControl
    {
        public WeekSet()
        {
            InitializeComponent();
        }

        private void lb_week1_MouseDown(object sender, MouseEventArgs e)
        {
            // Right, middle and other buttons leave the colour unchanged.
            if (e.Button != MouseButtons.Left) return;
            // Color == also compares how the colour was named, not just its ARGB value. So any
            // colour other than exactly Color.Black, such as an inherited system text colour,
            // turns black on the first click and only turns red on the second.
            if (lb_week1.ForeColor == Color.Black)
            {
                lb_week1.ForeColor = Color.Red;
            }
            else
            {
                lb_week1.ForeColor = Color.Black;
            }
        }

        /// <summary>
        /// Same toggle as lb_week1_MouseDown, applied to lb_week2.
        /// </summary>
        private void lb_week2_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            if (lb_week2.ForeColor == Color.Black)
            {
                lb_week2.ForeColor = Color.Red;
            }
            else
            {
                lb_week2.ForeColor = Color.Black;
            }
        }

        private void lb_week3_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            if (lb_week3.ForeColor == Color.Black)
            {
                lb_week3.ForeColor = Color.Red;
            }
            else
            {
                lb_week3.ForeColor = Color.Black;
            }

        }

        /// <summary>
        /// Same toggle, applied to lb_week4.
        /// </summary>
        private void lb_week4_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            if (lb_week4.ForeColor == Color.Black)
            {
                lb_week4.ForeColor = Color.Red;
            }
            else
            {
                lb_week4.ForeColor = Color.Black;
            }

        }

        private void lb_week5_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            if (lb_week5.ForeColor == Color.Black)
            {
                lb_week5.ForeColor = Color.Red;
            }
            else
            {
                lb_week5.ForeColor = Color.Black;
            }

        }

        private void lb_week6_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            if (lb_week6.ForeColor == Color.Black)
            {
                lb_week6.ForeColor = Color.Red;
            }
            else
            {
                lb_week6.ForeColor = Color.Black;
            }

        }

        /// <summary>
        /// Same toggle, applied to lb_week7. Its colour changes independently of the other six
        /// labels.
        /// </summary>
        private void lb_week7_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            if (lb_week7.ForeColor == Color.Black)
            {
                lb_week7.ForeColor = Color.Red;
            }
            else
            {
                lb_week7.ForeColor = Color.Black;
            }           

        }
    }

}
