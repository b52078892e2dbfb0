using System.Drawing;
using System.Windows.Forms;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// 进度窗口：显示一行文字和滚动的进度条，Running置为false时关闭。
    /// </summary>
    public class frmProgressBar : Form
    {
        private Label lblText;
        private ProgressBar progressBar;

        public frmProgressBar(string text)
        {
            lblText = new Label();
            lblText.Text = text;
            lblText.Location = new Point(8, 8);
            lblText.Size = new Size(200, 20);
            progressBar = new ProgressBar();
            progressBar.Style = ProgressBarStyle.Marquee;
            progressBar.Location = new Point(8, 32);
            progressBar.Size = new Size(200, 16);
            Controls.Add(lblText);
            Controls.Add(progressBar);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(216, 56);
            Text = text;
        }

        /// <summary>
        /// 置为false时关闭窗口。
        /// </summary>
        public bool Running
        {
            set
            {
                if (!value)
                    Close();
            }
        }
    }
}
