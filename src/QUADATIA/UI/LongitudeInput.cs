/*
 * Keeps one longitude as signed degrees, radians and a degree-minute-second string whose last
 * character is the sign marker: "″" for east or positive, "-" for west or negative. Setting any of
 * the three properties recomputes the other two. When a text box has been registered, the setter
 * also writes the string into it. Regist attaches a WinForms TextBox, fixes its length at 16,
 * normalises its current text and hooks key handlers that overwrite digits in place. The key-up
 * handler then parses the box text back into degrees and radians. UnRegist unhooks the handlers
 * and releases the box.
 */
using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace QUADATIA.UI
{
    /// <summary>
    /// 经度输入控件
    /// </summary>
    public class LongitudeInput
    {
        /// <summary>
        /// 初始化类的新实例
        /// </summary>
        public LongitudeInput() : base()
        {
            // Only the text needs setting, because radian and angle already default to 0, so all
            // three start at zero longitude.
            this.strLongText = "0°0′0″";
        }

        /// <summary>
        /// Degrees and radians of the same signed longitude; each setter and the key-up handler
        /// update both together.
        /// </summary>
        double radian, angle;
        /// <summary>
        /// Display form "D°M′S" followed by the sign marker; strText returns it.
        /// </summary>
        string strLongText;
        /// <summary>
        /// Host box, set by Regist and cleared by UnRegist; while it is null the setters update
        /// only the fields.
        /// </summary>
        TextBox textbox;
        /// <summary>
        /// 获取或设置经度弧度值
        /// </summary>
        public double longRadian
        {
            get { return radian; }
            set
            {
                radian = value;
                // Wraps the input into -π to π by whole turns; for example 4 rad becomes 4 − 2π ≈
                // −2.283 rad, about −130.8°.
                while (radian > Math.PI)
                    radian -= 2 * Math.PI;
                while (radian < -Math.PI)
                    radian += 2 * Math.PI;
                angle = radian * 180 / Math.PI;

                double temp;
                // Degrees, minutes and seconds come from the magnitude; the sign is carried only
                // by the trailing marker.
                if (angle < 0)
                {
                    temp = -angle;
                }
                else
                {
                    temp = angle;
                }
                // The tiny offset lets the truncation below give the intended whole minute. For
                // example, 30° stored as 29.999999… would otherwise show as 29°59′59.99…″. It is
                // added to the magnitude, so -30° is not cut down to 29°59′59.99…″ either.
                temp += 0.000000001;

                // Truncation splits the magnitude: for 120.5125°, h = 120, m = (int)(0.5125×60) =
                // 30, s = (0.5125 − 0.5)×3600 = 45, giving "120°30′45″".
                int h = (int)temp;
                int m = (int)((temp - h) * 60);
                double s = (temp - h - m / (double)60) * 3600;

                // A negative radian puts "-" where the seconds mark would be, so −π/2 shows as
                // "90°0′0-"; seconds keep at most five decimals.
                if (radian < 0)
                {
                    this.strLongText = h + "°" + m + "′" + s.ToString("0.#####") + "-";
                }
                else
                {
                    this.strLongText = h + "°" + m + "′" + s.ToString("0.#####") + "″";
                }
                if (textbox != null)
                {
                    textbox.Text = strLongText;
                }
            }
        }
        /// <summary>
        /// 获取或设置经度角度值
        /// </summary>
        public double longAngle
        {
            get { return angle; }
            set
            {
                // Values outside −180 to 180 throw instead of being wrapped as in longRadian; 180
                // and −180 themselves are accepted.
                if (value < -180 || value > 180)
                {
                    throw new Exception("角度值输入错误！");
                }
                else
                {
                    angle = value;
                    radian = value * Math.PI / 180;

                    double temp;
                    if (value < 0)
                    {
                        temp = -value;
                    }
                    else
                    {
                        temp = value;
                    }

                    // Same split as longRadian but without the small offset: −45.25 gives h = 45,
                    // m = 15, s = 0 and the text "45°15′0-".
                    int h = (int)temp;
                    int m = (int)((temp - h) * 60);
                    double s = (temp - h - m / (double)60) * 3600;

                    if (value < 0)
                    {
                        this.strLongText = h + "°" + m + "′" + s.ToString("0.#####") + "-";
                    }
                    else
                    {
                        this.strLongText = h + "°" + m + "′" + s.ToString("0.#####") + "″";
                    }
                    if (textbox != null)
                    {
                        textbox.Text = strLongText;
                    }
                }
            }
        }
        /// <summary>
        /// 获取或设置经度文本
        /// </summary>
        public string strText
        {
            get { return strLongText; }
            set
            {
                Regex regtest;
                string strvalue;
                double d, f, m;
                string[] text;

                // Null or empty text resets all three values to zero longitude.
                if (value == null || value.Length == 0)
                {
                    strLongText = "0°0′0″";
                    angle = 0;
                    radian = 0;
                }
                else
                {
                    string strLast = value.Substring(value.Length - 1);
                    string strFirst = value.Substring(0, 1);
                    //末位是否已带正负标志
                    bool hasSign = strLast.Equals("″") || strLast.Equals("-") ||
                        strLast.Equals("\"") || strLast.Equals("''");

                    // Below MaxLength, or before a text box is registered, any leading "+" or "-"
                    // is moved to the end as the sign marker. At or above MaxLength, the text is
                    // also cut to MaxLength-1 characters before the marker goes back on.
                    if (this.textbox == null || value.Length < this.textbox.MaxLength)
                    {
                        // When the text already ends in a marker, a leading "+" or "-" is simply
                        // dropped, so "-10°0′0″" is read as east. Without a trailing marker, the
                        // leading sign becomes the marker: "-10°6′0" turns into "10°6′0-".
                        if (hasSign)
                        {
                            if (strFirst == "+" || strFirst == "-")
                            {
                                value = value.Substring(1);
                            }
                        }
                        else if (strFirst == "+")
                        {
                            value = value.Substring(1) + "″";
                        }
                        else if (strFirst == "-")
                        {
                            value = value.Substring(1) + "-";
                        }
                        else
                        {
                            value = value + "″";
                        }
                    }
                    else
                    {
                        if (hasSign)
                        {
                            if (strFirst == "+" || strFirst == "-")
                            {
                                // Keeps MaxLength−1 characters after the leading sign plus the
                                // original last character, so the result is exactly MaxLength long
                                // (16 once registered).
                                value = value.Substring(1, this.textbox.MaxLength - 1) + strLast;
                            }
                            else
                            {
                                value = value.Substring(0, this.textbox.MaxLength - 1) + strLast;
                            }
                        }
                        else if (strFirst == "+")
                        {
                            value = value.Substring(1, this.textbox.MaxLength - 1) + "″";
                        }
                        else if (strFirst == "-")
                        {
                            value = value.Substring(1, this.textbox.MaxLength - 1) + "-";
                        }
                        else
                        {
                            value = value.Substring(0, this.textbox.MaxLength - 1) + "″";
                        }
                    }

                    // Unanchored layout check: one to three degree digits, one or two minute
                    // digits, one or two second digits with an optional fraction, then a marker.
                    // The degree field is not compared with 180 here.
                    regtest = new Regex(@"-?\d{1,3}°\d{1,2}′\d{1,2}(.\d+)?[″-]");
                    // strvalue drops the marker, and Trim then removes any degree or minute marks
                    // at either end before splitting.
                    strvalue = value.Substring(0, value.Length - 1);
                    // The text is split at its own degree and minute marks; the last character is
                    // the sign marker ("″" east, "-" west).
                    char[] delimiter = new char[] { '°', '′' };
                    strvalue = strvalue.Trim(delimiter);

                    // Text that fails the pattern resets to zero rather than keeping the previous
                    // value.
                    if (!regtest.IsMatch(value))
                    {
                        strLongText = "0°0′0″";
                        angle = 0;
                        radian = 0;
                    }
                    else
                    {
                        text = new string[3];
                        text = strvalue.Split(delimiter);
                        // Missing trailing fields count as zero.
                        switch (text.Length)
                        {
                            case 3:
                                d = Double.Parse(text[0]);
                                f = Double.Parse(text[1]);
                                m = Double.Parse(text[2]);
                                break;
                            case 2:
                                d = Double.Parse(text[0]);
                                f = Double.Parse(text[1]);
                                m = 0;
                                break;
                            case 1:
                                d = Double.Parse(text[0]);
                                f = 0;
                                m = 0;
                                break;
                            default:
                                m = f = d = 0;
                                break;
                        }
                        // The stored text is rebuilt from the parsed numbers, so "010°05′00″"
                        // becomes "10°5′0″".
                        this.strLongText = d + "°" + f + "′" + m + value.Substring(value.Length - 1);
                        // For "10°6′0-", angle = 10 + 6/60 = 10.1 and radian ≈ 0.17628; the "-"
                        // marker then negates both.
                        angle = d + f / 60 + m / 3600;

                        radian = angle / 180 * Math.PI;
                        if (value.Substring(value.Length - 1) == "-")
                        {
                            angle = -angle;
                            radian = -radian;
                        }
                    }
                }

                // Writing back replaces the box text with the normalised form, or with zero
                // longitude if the input was rejected.
                if (this.textbox != null)
                {
                    this.textbox.Text = strLongText;
                }
            }
        }
        /// <summary>
        /// 注册
        /// </summary>
        /// <param name="hostTextbox"></param>
        public void Regist(TextBox hostTextbox)
        {
            // The box must be stored, and its MaxLength set to 16, before strText is assigned.
            // That setter truncates by MaxLength and writes the normalised text back into the box.
            textbox = hostTextbox;
            //定义输入框最大长度
            hostTextbox.MaxLength = 16;
            //获取输入框中文本
            this.strText = this.textbox.Text;
            //禁用Del键
            this.textbox.KeyDown += new KeyEventHandler(this.DisableEnterAndSpace);
            // KeyPress does the editing, and KeyUp re-reads the resulting text into angle and
            // radian.
            this.textbox.KeyPress += new KeyPressEventHandler(Longitude_KeyPress);
            this.textbox.KeyUp += new KeyEventHandler(Longitude_KeyUp);
        }
        /// <summary>
        /// 注销
        /// </summary>
        public void UnRegist()
        {

            // Calling UnRegist with no registered box does nothing.
            if (textbox == null)
                return;
            // Removing freshly created delegates works because delegates for the same method on
            // the same instance compare equal.
            textbox.KeyDown -= new KeyEventHandler(this.DisableEnterAndSpace);
            textbox.KeyPress -= new KeyPressEventHandler(Longitude_KeyPress);
            textbox.KeyUp -= new KeyEventHandler(Longitude_KeyUp);
            // Restores the TextBox default limit of 32767 characters that Regist replaced with 16.
            textbox.MaxLength = 32767;
            textbox = null;

        }

        /// <summary>
        /// 禁用Del键
        /// </summary>

        private void DisableEnterAndSpace(object sender, KeyEventArgs e)
        {
            // KeyData includes modifiers, so only an unmodified Delete is blocked; Delete would
            // otherwise shift characters out of their fixed positions.
            if (e.KeyData == Keys.Delete)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// 经度控件输入判断
        /// </summary>

        private void Longitude_KeyPress(object sender, KeyPressEventArgs e)
        {
            //只读时阻止输入
            if (this.textbox.ReadOnly)
            {
                e.Handled = true;
                return;
            }
            //粘贴和复制不做处理
            if (e.KeyChar == '\x16' || e.KeyChar == '\x03')
            {
                // Ctrl+V and Ctrl+C arrive as these control characters and are left unhandled, so
                // the box performs them itself.
                return;
            }
            if (this.textbox.SelectionLength > 0)
            {
                // Collapsing the selection makes every edit below act on the single character at
                // the caret.
                this.textbox.SelectionLength = 0;
            }

            string strOldText = this.textbox.Text;
            int iCursorPosition = this.textbox.SelectionStart;

            //Backspace键：将前一位置零并左移光标
            if (e.KeyChar == 8)
            {
                // A caret past the last position (16) is moved back before the marker without
                // changing the text.
                if (iCursorPosition == this.textbox.MaxLength)
                {
                    this.textbox.SelectionStart = this.textbox.MaxLength - 1;
                    e.Handled = true;
                    return;
                }
                if (iCursorPosition <= 0)
                {
                    return;
                }
                //跳过分隔符
                if (iCursorPosition == 4)
                {
                    iCursorPosition = 3;
                }
                else if (iCursorPosition == 7)
                {
                    iCursorPosition = 6;
                }
                else if (iCursorPosition == 10)
                {
                    iCursorPosition = 9;
                }
                // The character just left of the caret becomes "0". In "123°45′06″" with the caret
                // at 5, index 4 changes from "4" to "0", giving "123°05′06″" with the caret at 4.
                // A caret at 4, 7 or 10 first steps over index 3, 6 or 9.
                this.textbox.Text = this.textbox.Text.Substring(0, iCursorPosition - 1) + "0" +
                    this.textbox.Text.Substring(iCursorPosition);
                this.textbox.SelectionStart = iCursorPosition - 1;
                e.Handled = true;
                return;
            }

            if (char.IsNumber(e.KeyChar))
            {
                //数字
                if (iCursorPosition >= this.textbox.MaxLength - 1)
                {
                    // At or past the marker position, the digit returns without setting Handled.
                    return;
                }
                //跳过分隔符
                if (iCursorPosition == 3 || iCursorPosition == 6 || iCursorPosition == 9)
                {
                    // A caret in front of index 3, 6 or 9 moves past it, so the digit lands in the
                    // next field.
                    iCursorPosition++;
                }
                // Digits overwrite rather than insert, so a caret at or past the end has nothing
                // to replace and the key is dropped.
                if (iCursorPosition >= strOldText.Length)
                {
                    e.Handled = true;
                    return;
                }
                // Example: "120°30′15″" with the caret at 4 and key "4" gives "120°40′15″".
                string strNewText = strOldText.Substring(0, iCursorPosition) + e.KeyChar +
                    strOldText.Substring(iCursorPosition + 1);

                Regex regValid = new Regex(@"-?\d{1,3}°\d{1,2}′\d{1,2}(.\d+)?[″-]");
                if (regValid.IsMatch(strNewText))
                {
                    this.textbox.Text = strNewText;
                    this.textbox.SelectionStart = iCursorPosition + 1;
                    e.Handled = true;
                    return;
                }

                //超出范围时恢复为最大值
                Regex regOver = new Regex(@"^(18[1-9]|19\d|[2-9]\d\d)°");
                // Reached only when the overwritten text fails the layout pattern. If it then
                // starts with a three-digit degree from 181 to 999, the box is reset to the 180°
                // maximum with the caret at index 2; in every case the key itself is consumed.
                if (regOver.IsMatch(strNewText))
                {
                    this.textbox.Text = "180°0′0″";
                    this.textbox.SelectionStart = 2;
                }
                e.Handled = true;
                return;
            }

            //末位输入正负标志
            if (iCursorPosition == this.textbox.MaxLength - 1)
            {
                // With the caret at index 15, a "″" or "-" key replaces the character at the caret
                // and everything after it with that marker. Any other key there, like any
                // non-digit elsewhere, falls through to the box's default handling.
                string strSign = e.KeyChar.ToString().ToUpper();
                if (strSign.Equals("″") || strSign.Equals("-"))
                {
                    this.textbox.Text = strOldText.Substring(0, iCursorPosition) + strSign;
                    this.textbox.SelectionStart = iCursorPosition + 1;
                    e.Handled = true;
                    return;
                }
            }
        }

        /// <summary>
        /// 经度控件键盘弹起时更新数值
        /// </summary>
        private void Longitude_KeyUp(object sender, KeyEventArgs e)
        {
            double d, f, m;
            string[] text;

            // Runs on every key release, including caret movement, so angle and radian follow the
            // current box text.
            this.strLongText = this.textbox.Text;
            text = new string[3];
            // The text is split at its degree and minute marks. Any other field count, or a field
            // that is not a number, resets the stored text to zero, although the text box itself
            // is left unchanged.
            text = this.strLongText.Length > 0 ? this.strLongText.Substring(0, this.strLongText.Length - 1).Split('°', '′') : new string[0];
            if (text.Length != 3 || !double.TryParse(text[0], out d) || !double.TryParse(text[1], out f) || !double.TryParse(text[2], out m))
            {
                m = f = d = 0;
                this.strLongText = "0°0′0″";
            }
            // Example: "10°30′0-" splits into 10, 30 and 0, giving 10.5° and ≈ 0.18326 rad, which
            // the marker check below negates.
            angle = d + f / 60 + m / 3600;

            radian = angle / 180 * Math.PI;

            //处理负数
            if (this.strLongText.Substring(this.strLongText.Length - 1) == "-")
            {
                angle = -angle;
                radian = -radian;
            }
        }
    }

}
