using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace QUADATIA.UI.InputValiable
{
    /// <summary>
    /// 实数输入控件：只接受数字、小数点和负号，文本与数值同步（同整数输入IntNumberInput）。
    /// </summary>
    public class NumberInput
    {
        private double _number;
        private string _strText = "";
        private TextBox m_Textbox;

        public double Number
        {
            get { return _number; }
            set
            {
                _number = value;
                _strText = value.ToString(CultureInfo.InvariantCulture);
                if (m_Textbox != null)
                    m_Textbox.Text = _strText;
            }
        }

        public string strText
        {
            get { return _strText; }
            set
            {
                _strText = value != null && CheckValid(value) ? value : "";
                if (!double.TryParse(_strText, NumberStyles.Float, CultureInfo.InvariantCulture, out _number))
                    _number = 0;
                if (m_Textbox != null)
                    m_Textbox.Text = _strText;
            }
        }

        public void Regist(TextBox hostTextbox)
        {
            m_Textbox = hostTextbox;
            strText = m_Textbox.Text;
            m_Textbox.KeyPress += new KeyPressEventHandler(KeyPressHander);
            m_Textbox.KeyUp += new KeyEventHandler(KeyUpHander);
        }

        public void UnRegist()
        {
            if (m_Textbox != null)
            {
                m_Textbox.KeyPress -= new KeyPressEventHandler(KeyPressHander);
                m_Textbox.KeyUp -= new KeyEventHandler(KeyUpHander);
                m_Textbox = null;
            }
        }

        private void KeyPressHander(object sender, KeyPressEventArgs e)
        {
            if (m_Textbox.ReadOnly)
            {
                e.Handled = true;
                return;
            }
            // Backspace and the clipboard keys pass; other characters only when the text stays a number.
            if (e.KeyChar == (char)8 || e.KeyChar == (char)22 || e.KeyChar == (char)24 || e.KeyChar == (char)3)
                return;
            string text = m_Textbox.Text.Substring(0, m_Textbox.SelectionStart) + e.KeyChar
                + m_Textbox.Text.Substring(m_Textbox.SelectionStart + m_Textbox.SelectionLength);
            if (!Regex.IsMatch(text, @"^-?\d*\.?\d*$"))
                e.Handled = true;
        }

        private void KeyUpHander(object sender, KeyEventArgs e)
        {
            strText = m_Textbox.Text;
        }

        public bool CheckValid(string s)
        {
            double value;
            return Regex.IsMatch(s, @"^-?\d*\.?\d+$") && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }
    }
}
