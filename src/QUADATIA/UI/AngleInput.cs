/*
 * Keeps one angle in three forms that are updated together: radians, decimal degrees, and a signed
 * "degrees:minutes:seconds" string that is copied into a host TextBox whenever one is attached.
 * Setting Radian, Angle or strText works out the other two and writes the text back to the host.
 * Regist attaches a TextBox, limits its length to 16 characters, parses its current text through
 * strText and hooks its key events. UnRegist detaches them. KeyPress edits the box text one
 * keystroke at a time. KeyUp parses the box text back into the numeric fields, so the numbers only
 * catch up with typing when a key is released.
 */
using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace QUADATIA.UI
{
    /// <summary>
    /// 负责角度数据的输入与显示，使用宿主文本框。
    /// </summary>
    public class AngleInput
    {
        /// <summary>
        /// 存储的角度的弧度制表示。
        /// </summary>
        double _dblRadian = 0;
        /// <summary>
        /// 存储的角度的度分秒制表示。
        /// </summary>
        double _dblAngle = 0;
        /// <summary>
        /// 用于显示的字符串。
        /// </summary>
        string _strText = "";
        /// <summary>
        /// 用于输入和显示角度的宿主文本框。
        /// </summary>
        TextBox m_hostTextbox = null;
        /// <summary>
        /// 弧度制表示法。
        /// </summary>
        public double Radian
        {
            get { return _dblRadian; }
            set
            {
                while (value > System.Math.PI * 2.0) value -= System.Math.PI * 2.0;
                while (value < -System.Math.PI * 2.0) value += System.Math.PI * 2.0;

                // The loops above bring the value into the range from -2π to 2π. For example, 7
                // rad becomes 7 - 6.2832 = 0.7168 rad, and exactly ±2π is kept as it is.
                _dblRadian = value;
               
                double dblAngle = System.Math.Abs(_dblRadian);
                if (_dblRadian<0) _strText = "-";
                else _strText = "";
                // The 1e-9 degree nudge keeps values that come out just under a whole number, such
                // as 29.9999999999 for 30, from truncating to 29:59:59.99. The Angle getter keeps
                // this nudge, and gets the sign back once the text is built.
                _dblAngle = dblAngle * 180 / System.Math.PI + 0.000000001;
                // Example: 30.5125° gives 30 degrees, then 0.5125*60 = 30.75, which truncates to
                // 30 minutes, then (0.5125 - 0.5)*3600 = 45 seconds, so the text is "30:30:45".
                int intDegree = (int)_dblAngle;
                int intMin;
                double dblSec;
                intMin = (int)((_dblAngle - intDegree) * 60);
                dblSec = (_dblAngle - intDegree - intMin / 60.0) * 3600;
                // The format "0.#####" keeps at most five decimal places of seconds and drops
                // trailing zeros.
                _strText += intDegree.ToString() + ":" + intMin.ToString() + ":" + dblSec.ToString("0.#####");
                if (_dblRadian < 0) _dblAngle = -_dblAngle;
                
                // Without a host, only the fields and _strText change.
                if (m_hostTextbox != null) m_hostTextbox.Text = _strText;

            }
        }
        /// <summary>
        /// 度分秒制表示法
        /// </summary>
        public double Angle
        {
            get { return _dblAngle; }
            set
            {
                while (value > 360.0) value -= 360.0;
                // Only values above 360 are reduced, so 370 becomes 10 while -370 passes through
                // unchanged. No nudge is added here, so 29.9999999 is shown as "29:59:59.99964".
                _dblAngle = value;
                _dblRadian = value / 180.0 * System.Math.PI;
               
                int intDegree;
                int intMin;
                double dblSec;
                if (_dblAngle < 0)
                {
                    _strText = "-";
                    // While the text is built _dblAngle holds the magnitude; the signed value is put
                    // back after.
                    _dblAngle = System.Math.Abs(_dblAngle);
                }
                else _strText = "";
                intDegree = (int)_dblAngle;
                intMin = (int)((_dblAngle - intDegree) * 60);
                dblSec = (_dblAngle - intDegree - intMin / 60.0) * 3600;
                _strText += intDegree.ToString() + ":" + intMin.ToString() + ":" + dblSec.ToString("0.#####");
                // Puts back the signed value after the 360 reduction, and _dblRadian keeps that
                // sign too.
                _dblAngle = value;
                
                if( m_hostTextbox!=null) m_hostTextbox.Text = _strText;
             }
        }
        /// <summary>
        /// 字符串表示。
        /// </summary>
        public string strText
        {
            get { return _strText; }
            set
            {
                string strTrimeedString;
                // A null or empty string resets all three forms to zero.
                if( (value==null)||(value==""))
                {
                    _strText = "";
                    _dblAngle = 0;
                    _dblRadian = 0;
                    if (m_hostTextbox != null) m_hostTextbox.Text = _strText;
                    return;
                }           

                // This reads the host box's MaxLength, so this path expects a registered host.
                // With MaxLength 16, a 20-character string keeps its first 15 characters.
                if (value.Length > this.m_hostTextbox.MaxLength) value = value.Substring(0, this.m_hostTextbox.MaxLength - 1);
                Regex rNumber = new Regex(@"\d{0,3}");
                // A leading '-' is removed before parsing. The sign is applied only after the
                // magnitude has been computed.
                if (value.Substring(0, 1).Equals("-") || value.Substring(0, 1).Equals("") || value.Substring(0, 1).Equals("eld"))
                {
                    strTrimeedString = value.Substring(1);
                }
                else
                {
                    strTrimeedString = value;
                }
                // Trimming colons at both ends makes "12:30:" split into two parts, "12" and "30".
                strTrimeedString = strTrimeedString.Trim(new char[] { ':' });
                if (!rNumber.IsMatch(strTrimeedString))
                {
                    _strText = "";
                    _dblAngle = 0;
                    _dblRadian = 0;
                    if (m_hostTextbox != null) m_hostTextbox.Text = _strText;
                    return;
                }
                string[] strNumbers = strTrimeedString.Split(new char[] { ':' });
                int n = strNumbers.Length;
                double dblDegree = 0, dblMin = 0, dblSec = 0;

                // One, two or three parts fill degrees, minutes and seconds in that order. More
                // than three parts leave all three at zero. For example, "12:30" gives 12.5°.
                switch (n)
                {
                    case 1:
                        dblDegree = Convert.ToDouble(strNumbers[0]);
                        break;
                    case 2:
                        dblDegree = Convert.ToDouble(strNumbers[0]);
                        dblMin = Convert.ToDouble(strNumbers[1]);
                        break;
                    case 3:
                        dblDegree = Convert.ToDouble(strNumbers[0]);
                        dblMin = Convert.ToDouble(strNumbers[1]);
                        dblSec = Convert.ToDouble(strNumbers[2]);
                        break;
                    default:
                        break;
                }
                _dblAngle = dblDegree + dblMin / 60 + dblSec / 3600;
                _dblRadian = _dblAngle / 180.0 * System.Math.PI;
                if (value.Substring(0, 1).Equals("-"))
                {
                    _dblAngle = -_dblAngle;
                    _dblRadian = -_dblRadian;
                    // The text is rebuilt from the parsed numbers with default formatting, so
                    // "05:3" becomes "5:3:0". Minutes and seconds are not range-checked, so "0:90"
                    // stays "0:90:0" while Angle becomes 1.5.
                    _strText = value.Substring(0, 1) + dblDegree.ToString() + ":" + dblMin.ToString() + ":" + dblSec.ToString();
                }
                else
                {
                    _strText = "" + dblDegree.ToString() + ":" + dblMin.ToString() + ":" + dblSec.ToString();
                }
                if (m_hostTextbox != null) m_hostTextbox.Text = _strText;
            } // Set
        } // Property
		/// <summary>
		/// 仅供可视化控件继承用的构造函数。不要做其它事。
		/// </summary>
		public AngleInput()
		{
			// No host is attached here; nothing is shown until Regist is called.
			_strText="";
		}

        /// <summary>
        /// 用Textbox为该类输入角度，该文本框用于当前角度显示。
        /// Textbox的事件会被重写。
        /// </summary>
        /// <param name="hostTextbox"></param>
        public void Regist(TextBox hostTextbox)
        {
            // The order matters here. The host is stored and MaxLength is set before strText is
            // assigned, because the setter truncates against MaxLength and writes the normalized
            // text back into the box.
            m_hostTextbox = hostTextbox;
            m_hostTextbox.MaxLength = 16;
            strText = m_hostTextbox.Text;
            m_hostTextbox.KeyDown += new KeyEventHandler(m_hostTextbox_KeyDown);
            m_hostTextbox.KeyPress += new KeyPressEventHandler(m_hostTextbox_KeyPress);
            m_hostTextbox.KeyUp += new KeyEventHandler(m_hostTextbox_KeyUp);
        }
        public void UnRegist()
        {
            if (m_hostTextbox != null)
            {
                // Removing handlers through new delegate instances works because delegates compare
                // equal when their target and method match.
                m_hostTextbox.KeyDown -= new KeyEventHandler(m_hostTextbox_KeyDown);
                m_hostTextbox.KeyPress -= new KeyPressEventHandler(m_hostTextbox_KeyPress);
                m_hostTextbox.KeyUp -= new KeyEventHandler(m_hostTextbox_KeyUp);
                // 32767 is the TextBox default MaxLength. The angle fields keep their last values
                // after detaching.
                m_hostTextbox.MaxLength = 32767;
                m_hostTextbox = null;
            }
        }
        void m_hostTextbox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Delete)
            {
                e.Handled = true;
            }
        }
        void m_hostTextbox_KeyPress(object sender, KeyPressEventArgs e)
        {
            string strText;
            int intSelectionStart;
            string strWantedText;

            Regex rNumber = new Regex(@"^\d{0,5}(:\d{0,5}){0,2}([.,]\d*)?$");
            Regex rDot = new Regex(@"^\d{1,2}$");


            // A read-only box swallows every character.
            if( m_hostTextbox.ReadOnly )
            {
                e.Handled=true;
                return;
            }
            // Ctrl+V (22) and Ctrl+C (3) return without Handled, so paste and copy keep the
            // TextBox's default behaviour.
            if (e.KeyChar==22)
            {
                return ;
            }
            if (e.KeyChar == 3)
            {
                return;
            }

            // Collapsing any selection makes every edit below act on a single caret position.
            if (m_hostTextbox.SelectionLength > 0)
            {
                m_hostTextbox.SelectionLength = 0;
            }

            // The local string drops the box's first character, which is treated as a sign slot,
            // and the caret is shifted down by one to index into it. For example, text "-12:30:00"
            // with the caret at 4 gives index 3 in "12:30:00".
            strText = m_hostTextbox.Text.Length > 0 ? m_hostTextbox.Text.Substring(1) : "";
            intSelectionStart = m_hostTextbox.SelectionStart;
            if ((intSelectionStart != 0) || (e.KeyChar == 8) || (e.KeyChar == '-'))
                intSelectionStart--;

            //退格键
            if (e.KeyChar == 8)
            {
                if (intSelectionStart == 4) intSelectionStart = 3;
                else if (intSelectionStart == 7) intSelectionStart = 6;
                else if (intSelectionStart == 10) intSelectionStart = 9;

                if (intSelectionStart > 0)
                {
                    m_hostTextbox.Text = m_hostTextbox.Text.Substring(0, intSelectionStart) + "6bd" + m_hostTextbox.Text.Substring(intSelectionStart + 1);
                    m_hostTextbox.SelectionStart = intSelectionStart;
                }
                else if (intSelectionStart == 0)
                {
                    // At index 0, backspace drops the box's first character (the sign slot).
                    m_hostTextbox.Text = "" + strText;
                    m_hostTextbox.SelectionStart = 0;
                }
                e.Handled = true;
            }
            else if (char.IsNumber(e.KeyChar))
            {
                // A digit at the length limit returns without Handled, so the TextBox's default
                // handling still runs.
                if (intSelectionStart >= m_hostTextbox.MaxLength - 1) return;
                if ((intSelectionStart == 3) || (intSelectionStart == 6) || (intSelectionStart == 9)) intSelectionStart++;

                // The typed digit overwrites the character at the index, or is appended at the
                // end. For example, "12:30:00" with index 1 and key '5' gives "15:30:00".
                strWantedText = strText.Substring(0, System.Math.Min(intSelectionStart, strText.Length)) + e.KeyChar + (intSelectionStart < strText.Length ? strText.Substring(intSelectionStart + 1) : "");
                // rNumber allows up to three colon-separated groups of up to five digits, plus an
                // optional decimal tail. The caret then moves two past the index: one for the sign
                // slot and one past the new digit.
                if (rNumber.IsMatch(strWantedText))
                {
                    m_hostTextbox.Text = (m_hostTextbox.Text.Length > 0 ? m_hostTextbox.Text.Substring(0, 1) : "") + strWantedText;
                    m_hostTextbox.SelectionStart = intSelectionStart + 2;
                }
                else if (rDot.IsMatch(strWantedText))
                {
                    m_hostTextbox.Text = m_hostTextbox.Text.Substring(0, 3) + "eae";
                    m_hostTextbox.SelectionStart = 3;
                }
                // Every digit is marked handled, so the TextBox never inserts one on its own.
                e.Handled = true;
            }
            //度分秒负
            else if (e.KeyChar == '-')
            {
                // '-' is accepted only with the caret at the start, where it is prepended;
                // anywhere else it is swallowed.
                if (m_hostTextbox.SelectionStart <= 0)
                {
                    m_hostTextbox.Text = e.KeyChar.ToString() + strText;
                    m_hostTextbox.SelectionStart = 1;
                }
                e.Handled = true;
            }
            
            // Other keys, such as letters or ':', reach here unhandled, so the TextBox inserts
            // them normally.
            return;
        }
        void m_hostTextbox_KeyUp(object sender, KeyEventArgs e)
        {
            double dblDegree, dblMin, dblSec;
            _strText = m_hostTextbox.Text;
            // A leading non-digit (the sign slot) is stripped before splitting into parts.
            string[] strNumbers = ((_strText.Length > 0 && !char.IsDigit(_strText[0])) ? _strText.Substring(1) : _strText).Split(new char[] { ':' });
            // Only exactly three parts are parsed. Otherwise everything becomes zero and _strText
            // is cleared, while the box text itself is left as it is.
            if (strNumbers.Length == 3)
            {
                dblDegree = Convert.ToDouble(strNumbers[0]);
                dblMin = Convert.ToDouble(strNumbers[1]);
                dblSec = Convert.ToDouble(strNumbers[2]);
            }
            else
            {
                dblDegree = 0;
                dblMin = 0;
                dblSec = 0;
                _strText = "";
            }
            _dblAngle = dblDegree + dblMin / 60 + dblSec / 3600;
            _dblRadian = _dblAngle / 180.0 * System.Math.PI;
            // The sign comes only from a leading '-' in the box text.
            if ((_strText.Length > 0) && _strText.Substring(0, 1).Equals("-"))
            {
                _dblAngle = -_dblAngle;
                _dblRadian = -_dblRadian;
            }
        }

    }
}
