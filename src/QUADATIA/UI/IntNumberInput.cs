/*
 * Keeps a WinForms TextBox limited to integer text within minvalue and maxvalue, and mirrors its
 * content as an int and a string. After Regist attaches a box, KeyPress works out the text each
 * typed character would produce and blocks the character unless CheckValid accepts that text.
 * KeyUp then passes the box text through the strText setter, which validates it again, so text
 * arriving by paste or cut is also checked. Number and strText both update the cached pair and
 * write back to the box while one is registered. Set maxvalue and minvalue before Regist so the
 * initial text is checked against them.
 */
using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace QUADATIA.UI
{
    //整数输入控件
    public class IntNumberInput
    {
        private int _iNumber = 0;

        //整数
        public int Number
        {
            get { return _iNumber; }
            set
            {
                // A value outside the range is held at the nearer limit.
                if (value > maxvalue)
                {                    
                    _iNumber = maxvalue;
                }
                else if (value < minvalue)
                {
                    _iNumber = minvalue;
                }
                else
                {
                    _iNumber = value;
                }

                // The text is rebuilt from the stored value, so after clamping the box shows the
                // limit, e.g. with maxvalue 100 a value of 150 displays "100".
                _strText = _iNumber.ToString();
                if (m_Textbox != null)
                {
                    m_Textbox.Text = _strText;
                }
            }
        }

        private string _strText = "";

        //字符串
        public string strText
        {
            get { return _strText; }
            set
            {
                if (value == null || value.Length == 0)
                {
                    _strText = "";
                }
                else if (CheckValid(value))
                {
                    _strText = value;
                }
                else
                {
                    _strText = "";
                }

                // An empty or rejected string cannot be parsed, so the number falls back to
                // minvalue while the text stays empty; with the default limits that is
                // int.MinValue.
                try
                {
                    _iNumber = int.Parse(_strText);
                }
                catch
                {
                    _iNumber = minvalue;
                }

                if (m_Textbox != null)
                {
                    m_Textbox.Text = _strText;
                }
            }
        }

        private TextBox m_Textbox;

        //注册文本框
        public void Regist(TextBox hostTextbox)
        {
            m_Textbox = hostTextbox;
            // Assigning through strText after m_Textbox is set lets the setter write the
            // normalized text back into the box, so invalid initial text is cleared.
            strText = m_Textbox.Text;

            m_Textbox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(KeyPressHander);
            m_Textbox.KeyUp += new KeyEventHandler(KeyUpHander);
        }

        //取消注册文本框
        public void UnRegist()
        {
            if (m_Textbox != null)
            {
                // Removal works with fresh delegates because delegates for the same method and
                // target compare equal.
                m_Textbox.KeyPress -= new System.Windows.Forms.KeyPressEventHandler(KeyPressHander);
                m_Textbox.KeyUp -= new KeyEventHandler(KeyUpHander);
                m_Textbox = null;
            }
        }

        private void KeyPressHander(object sender, KeyPressEventArgs e)
        {
            try
            {               
                // Setting Handled suppresses the character, so a read-only box accepts no typed
                // input here.
                if (m_Textbox.ReadOnly == true)
                {
                    e.Handled = true;
                    return;
                }
                //退格
                if (e.KeyChar == (char)8)//8为退格的ASCII码
                {
                    return;
                }

                if (e.KeyChar == (char)22)
                {
                    //允许ctrl+v
                    return;
                }

                if (e.KeyChar == (char)24)
                {
                    //允许ctrl+x
                    return;
                }

                if (e.KeyChar == (char)3)
                {
                    //允许ctrl+c
                    return;
                }

                if ("0123456789-".IndexOf(e.KeyChar) == -1)
                {
                    e.Handled = true;
                    return;
                }

                // Builds the text the box would show: the part before the caret, the typed
                // character, then the part after the selection, e.g. "125" with the "2" selected
                // and '9' typed gives "195".
                string strTextTemp = string.Empty;

                if (m_Textbox.Text.Length > 0)
                {
                    strTextTemp = m_Textbox.Text.Substring(0, m_Textbox.SelectionStart);
                }

                strTextTemp = strTextTemp + e.KeyChar.ToString();

                if ((m_Textbox.SelectionStart + m_Textbox.SelectionLength) < m_Textbox.Text.Length)
                {
                    strTextTemp = strTextTemp + m_Textbox.Text.Substring(m_Textbox.SelectionStart + m_Textbox.SelectionLength);
                }

                //检查是否符合规则
                if (strTextTemp == "-" && minvalue < 0)
                {
                    return;
                }

                if (!CheckValid(strTextTemp))
                {
                    e.Handled = true;
                }
            }
            catch
            {
                m_Textbox.Text = "0";
            }
        }

        private void KeyUpHander(object sender, KeyEventArgs e)
        {
            // The same lone-minus exemption; otherwise the strText setter would clear the box
            // right after "-" is typed.
            if (m_Textbox.Text == "-" && minvalue < 0)
            {
                return;
            }
            strText = m_Textbox.Text;
        }

        //检查当前输入的值是否合法
        public bool CheckValid(string s)
        {
            int i = 0;

            // The pattern allows leading zeros and any length, e.g. "-0012" parses to -12, while
            // "99999999999" passes the pattern but overflows int.Parse and is rejected.
            if (!Regex.IsMatch(s, @"^-?\d+$"))
            {
                return false;
            }

            try
            {
                i = int.Parse(s);
            }
            catch
            {
                return false;
            }

            if (i < minvalue )
            {
                return false;
            }

            return i <= maxvalue;
        }

        public int maxvalue ;
        public int minvalue ;
        public bool sign;

        //构造体
        public IntNumberInput()
        {
            // The defaults span the whole int range, so until they are changed no value is clamped
            // or rejected for size.
            sign = true;
            maxvalue = int.MaxValue;
            minvalue = int.MinValue;            
        }
    }
}
