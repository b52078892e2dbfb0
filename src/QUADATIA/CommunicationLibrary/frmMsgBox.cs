using System.Drawing;
using System.Windows.Forms;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// 带“不再提示”选项的提示框：确定返回OK，IsShowAgain为是否仍要提示。
    /// </summary>
    public class frmAdvancedMsgBox : Form
    {
        private CheckBox chkNoMore;

        public frmAdvancedMsgBox(Form owner, string text)
        {
            Owner = owner;
            Text = Properties.Resources.MSG_Title_Alert;
            Label label = new Label();
            label.Text = text;
            label.Location = new Point(8, 8);
            label.Size = new Size(224, 96);
            chkNoMore = new CheckBox();
            chkNoMore.Text = Properties.Resources.Msg_Update_No;
            chkNoMore.Location = new Point(8, 108);
            chkNoMore.Size = new Size(140, 24);
            Button btnOk = new Button();
            btnOk.Text = "OK";
            btnOk.DialogResult = DialogResult.OK;
            btnOk.Location = new Point(160, 108);
            btnOk.Size = new Size(72, 24);
            Controls.Add(label);
            Controls.Add(chkNoMore);
            Controls.Add(btnOk);
            AcceptButton = btnOk;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(240, 140);
        }

        /// <summary>
        /// 下次是否仍然提示。
        /// </summary>
        public bool IsShowAgain
        {
            get { return !chkNoMore.Checked; }
        }
    }

    /// <summary>
    /// 三个按钮的提示框：依次返回Yes、No、Cancel。
    /// </summary>
    public class frmMsgBox : Form
    {
        public frmMsgBox(Form owner, string text, string button1, string button2, string button3)
        {
            Owner = owner;
            Text = Properties.Resources.MSG_Title_Alert;
            Label label = new Label();
            label.Text = text;
            label.Location = new Point(8, 8);
            label.Size = new Size(224, 96);
            Controls.Add(label);
            string[] texts = { button1, button2, button3 };
            DialogResult[] results = { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
            for (int i = 0; i < 3; i++)
            {
                Button button = new Button();
                button.Text = texts[i];
                button.DialogResult = results[i];
                button.Location = new Point(8 + 78 * i, 108);
                button.Size = new Size(72, 24);
                Controls.Add(button);
            }
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(240, 140);
        }
    }
}
