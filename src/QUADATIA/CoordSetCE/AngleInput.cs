/*
 * Keeps one signed angle in three synchronized forms (radians, degrees, and a fixed-width text of
 * a sign character followed by ddd:mm:ss.ssssss) and can drive a TextBox with it. Each of the
 * three setters rebuilds the other two forms from its input and, when a box is registered, writes
 * the text back to it. Regist attaches the box, normalizes its current text through strText and
 * hooks its key events. OnKeyPress then edits the box in place, overwriting one character at a
 * time so the layout keeps its width, and OnKeyUp re-parses whatever the box shows into the degree
 * and radian fields. UnRegist detaches the handlers and drops the box, after which the setters
 * only update the fields.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace QUADATIA.CoordSetCE
{
    /// <summary>
    /// 角度输入类。可采用"110°"或"110:00:00.000000"形式输入，两者可相互转换，文本格式为"ddd:mm:ss.dddddd"。
    /// </summary>
    public class AngleInput
    {
        //弧度角存储字段。
        private double radian = 0;

        //角度角存储字段。
        private double angle = 0;

        //文本存储字段。
        private string text = " 000:00:00.000000";

        //输入框字段。
        private TextBox box;

        /// <summary>
        /// 弧度角值。
        /// </summary>
        public double Radian
        {
            get { return radian; }
            // Folds the value into -2π..2π by whole turns, then derives the degree value and the
            // text from its magnitude. For example, -π/4 gives the sign '-', degrees 045 and
            // minutes 00, and Angle then reads about -45.
            set
            {
                while (value > 2 * Math.PI) value -= (2 * Math.PI);

                while (value < -2 * Math.PI) value += (2 * Math.PI);

                radian = value;

                string fh;
                double abs;
                if (radian < 0)
                {
                    fh = "-";
                    abs = Math.Abs(radian);
                }
                else
                {
                    fh = " ";
                    abs = radian;
                }

                // The 1E-9 is added to the magnitude before truncation, so a conversion result
                // such as 29.9999999999 becomes 30.0000000009 and shows 030 degrees instead of
                // 029. Angle keeps this small offset.
                angle = abs * 180 / Math.PI + 1E-9;

                // Whole degrees and minutes are truncated and seconds take the remainder: 12.5
                // gives 12, 30 and 0.
                int degF = (int)angle;
                int min = (int)((angle - degF) * 60);
                double sec = (angle - degF - (double)(min) / 60) * 3600;

                // Degrees always get three digits, so the text is the sign character plus 16
                // characters, the 17 that Regist allows.
                text = fh + degF.ToString("000") + ":" + min.ToString("00") + ":" + sec.ToString("00.000000");
                // The sign goes back on only after the text has been built from the magnitude.
                if (radian < 0) angle = -angle;

                if (box != null) box.Text = text;
            }
        }

        /// <summary>
        /// 角度值。
        /// </summary>
        public double Angle
        {
            get { return angle; }
            // Only values above 360 are reduced, by 360 per step, so 370 becomes 10; negative
            // values of any size are kept as given. Radian is derived without the 1E-9 offset that
            // the Radian setter adds.
            set
            {
                while (value > 360) value -= 360;

                angle = value;
                radian = value * Math.PI / 180;

                string fh;
                if (angle < 0)
                {
                    fh = "-";
                    // angle holds the magnitude while the text is built; the signed value is put
                    // back after.
                    angle = Math.Abs(angle);
                }
                else
                {
                    fh = " ";
                }

                int degF = (int)angle;
                int min = (int)((angle - degF) * 60);
                double sec = (angle - degF - (double)(min) / 60) * 3600;

                // For example, -30.5 produces "-030:30:00.000000".
                text = fh + degF.ToString("000") + ":" + min.ToString("00") + ":" + sec.ToString("00.000000");
                angle = value;

                if (box != null) box.Text = text;
            }
        }


        /// <summary>
        /// 格式化字符串。
        /// </summary>
        public string strText
        {
            get { return text; }
            // Parses an optional sign followed by degrees with optional minutes and seconds
            // separated by colons; empty text or text that fails the pattern resets all three
            // forms to zero. The stored text is rebuilt from the parsed parts, so "-12:30" becomes
            // "-012:30:00.000000" with Angle -12.5.
            set
            {
                if (value != null) value = value.Trim();

                if (value == null || value.Length == 0)
                {
                    text = " 000:00:00.000000";
                    angle = 0;
                    radian = 0;
                }
                else
                {
                    // Input longer than MaxLength is cut to MaxLength - 1 characters, counting any
                    // sign.
                    if (value.Length > MaxLength)
                    {
                        value = value.Substring(0, MaxLength - 1);
                    }

                    //检查输入字符串格式化
                    Regex r = new Regex(@"^(?:(?<d>\d{0,2}|[0-2]\d{0,2}|3[0-5]\d{0,1})((:(?<min>\d|[0-5]\d)(:(?<sec>((?:\d|[0-5]\d)(?:\.\d{0,6})?|(60(?:\.0*)?))))?)?|(:(60(:(?<sec>00?(?:.0{0,6})?))?)?)?)|(?<d>360)(:(?<min>00?)(:(?<sec>00?(?:.0{0,6})?))?)?)$");

                    string fullStr = string.Empty;

                    // A leading '-', '+' or space is stripped before matching; only '-' later
                    // makes the value negative.
                    if (value.Substring(0, 1).Equals("-") || value.Substring(0, 1).Equals(" ") || value.Substring(0, 1).Equals("+"))
                    {
                        fullStr = value.Substring(1);
                    }
                    else
                    {
                        fullStr = value;
                    }

                    // Colons at either end are dropped, so "12:" parses as 12 degrees.
                    fullStr = fullStr.Trim(':');

                    if (r.IsMatch(fullStr))
                    {
                        String[] strArr = new string[3];
                        strArr = fullStr.Split(':');

                        int deg;
                        int min;
                        double sec;
                        // The number of colon-separated parts decides which of degrees, minutes
                        // and seconds were given; missing ones count as zero.
                        switch (strArr.Length)
                        {
                            case 3:
                                deg = (int)Double.Parse(strArr[0]);
                                min = (int)Double.Parse(strArr[1]);
                                sec = Double.Parse(strArr[2]);
                                break;
                            case 2:
                                deg = (int)Double.Parse(strArr[0]);
                                min = (int)Double.Parse(strArr[1]);
                                sec = 0;
                                break;
                            case 1:
                                deg = (int)Double.Parse(strArr[0]);
                                min = 0;
                                sec = 0;
                                break;
                            default:
                                deg = 0;
                                min = 0;
                                sec = 0;
                                break;
                        }

                        angle = deg + (double)min / 60 + sec / 3600;
                        radian = angle / 180 * Math.PI;

                        if (value.Substring(0, 1).Equals("-"))
                        {
                            angle = -angle;
                            radian = -radian;
                            text = value.Substring(0, 1) + deg.ToString("000") + ":" + min.ToString("00") + ":" + sec.ToString("00.000000");
                        }
                        else
                        {
                            text = " " + deg.ToString("000") + ":" + min.ToString("00") + ":" + sec.ToString("00.000000");
                        }
                    }
                    else
                    {
                        text = " 000:00:00.000000";
                        angle = 0;
                        radian = 0;
                    }
                }

                // The box, if any, always shows the normalized text, including the zero text after
                // a rejected input.
                if (box != null) box.Text = text;
            }
        }

        /// <summary>
        /// The box's length limit, or the one Regist sets while no box is registered.
        /// </summary>
        private int MaxLength
        {
            get { return box != null ? box.MaxLength : 17; }
        }

        /// <summary>
        /// 注册 TextBox 输入框。
        /// </summary>
        /// <param name="hostTextbox">文本框。</param>
        public void Regist(TextBox hostTextbox)
        {
            // The box is stored before strText runs so that MaxLength reads the 17 set here and
            // the normalized text is written back into the box; its previous contents become the
            // starting value.
            box = hostTextbox;
            box.MaxLength = 17;
            strText = box.Text;
            box.KeyDown += new KeyEventHandler(OnKeyDown);
            box.KeyPress += new KeyPressEventHandler(OnKeyPress);
            box.KeyUp += new KeyEventHandler(OnKeyUp);
        }

        /// <summary>
        /// 反注册 TextBox 输入框。
        /// </summary>
        public void UnRegist()
        {
            // Does nothing when no box is registered. The handlers are removed with new delegates,
            // which match the added ones because delegates compare equal by target and method.
            bool flag = box == null;
            if (!flag)
            {
                box.KeyDown -= new KeyEventHandler(OnKeyDown);
                box.KeyPress -= new KeyPressEventHandler(OnKeyPress);
                box.KeyUp -= new KeyEventHandler(OnKeyUp);
                // Puts back the TextBox default limit of 32767.
                box.MaxLength = 32767;
                box = null;
            }
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Marking Delete handled keeps it from removing characters, so the text keeps its
            // width; erasing goes through backspace in OnKeyPress, which writes 0 instead.
            bool flag = e.KeyData == Keys.Delete;
            if (flag)
            {
                e.Handled = true;
            }
        }

        private void OnKeyPress(object sender, KeyPressEventArgs e)
        {
            // A read-only box rejects every typed character.
            if (box.ReadOnly)
            {
                e.Handled = true;
            }
            else
            {
                if (e.KeyChar == 22 || e.KeyChar == 3) return; //允许复制和粘贴

                // Any selection is collapsed so a keystroke affects a single character at the
                // caret.
                if (box.SelectionLength > 0) box.SelectionLength = 0;

                string curText = box.Text;
                // curText is the box text without its sign character.
                curText = curText.Length > 0 ? curText.Substring(1) : "";
                int index = box.SelectionStart;
                // index ends as caret minus one. For a digit this is the caret position within
                // curText, with caret 0 treated like caret 1. For backspace it is the box position
                // of the character before the caret.
                if (index == 0 && (e.KeyChar != 8 && e.KeyChar != '-'))
                {
                    index++;
                }
                index--;

                // A separator before the caret (box position 4, 7 or 10) is skipped to the digit
                // before it; that character becomes 0 and the caret moves onto it. For example,
                // caret 5 in " 012:30:..." gives index 4, then 3, turning the text into "
                // 010:30:..." with the caret at 3.
                if (e.KeyChar == 8)
                {
                    //退格键
                    if (index == 4)
                    {
                        index = 3;
                    }
                    else if (index == 7)
                    {
                        index = 6;
                    }
                    else if (index == 10)
                    {
                        index = 9;
                    }

                    if (index > 0)
                    {
                        box.Text = box.Text.Substring(0, index) + "0" + box.Text.Substring(index + 1);
                        box.SelectionStart = index;
                    }
                    else if (index == 0)
                    {
                        // Backspacing just after the sign replaces it with a space, making the
                        // value positive; at caret 0 nothing changes.
                        box.Text = " " + curText;
                        box.SelectionStart = 0;
                    }

                    e.Handled = true;
                }
                else if (Char.IsNumber(e.KeyChar))
                {
                    // Separators at curText positions 3, 6 and 9 are stepped over, so the digit
                    // lands on the next digit position.
                    if (index < box.MaxLength - 1)
                    {
                        switch (index)
                        {
                            case 3:
                            case 6:
                            case 9:
                                index++;
                                break;
                            default:
                                break;
                        }

                        // The digit overwrites the character at index, or is appended at the end,
                        // and the unsigned candidate is checked against the same pattern as
                        // strText.
                        string newText = index < curText.Length
                            ? curText.Substring(0, index) + e.KeyChar.ToString() + curText.Substring(index + 1)
                            : curText + e.KeyChar.ToString();

                        Regex r = new Regex(@"^(?:(?<d>\d{0,2}|[0-2]\d{0,2}|3[0-5]\d{0,1})((:(?<min>\d|[0-5]\d)(:(?<sec>((?:\d|[0-5]\d)(?:\.\d{0,6})?|(60(?:\.0*)?))))?)?|(:(60(:(?<sec>00?(?:.0{0,6})?))?)?)?)|(?<d>360)(:(?<min>00?)(:(?<sec>00?(?:.0{0,6})?))?)?)$");

                        // A rejected digit leaves the box unchanged, except that a rejected text
                        // of 14 characters starting with 36 is replaced by 360 with zero minutes
                        // and seconds, keeping the sign.
                        if (!r.IsMatch(newText))
                        {
                            Regex r1 = new Regex(@"^36.{12}$");
                            if (r1.IsMatch(newText))
                            {
                                box.Text = box.Text.Substring(0, 3) + "0:00:00.000000";
                                box.SelectionStart = 3;
                            }

                            e.Handled = true;
                            return;
                        }

                        // The sign character is kept, and index + 1 is the typed digit's box
                        // position, so the caret goes just after it. For example, caret 1 and key
                        // 1 on " 000:00:00.000000" give " 100:00:00.000000" with the caret at 2.
                        box.Text = (box.Text.Length > 0 ? box.Text.Substring(0, 1) : " ") + newText;
                        box.SelectionStart = index + 2;
                        e.Handled = true;
                    }
                }
                else if (e.KeyChar == '-')
                {
                    //检查输入符号
                    if (box.SelectionStart > 0)
                    {
                        e.Handled = true;
                    }
                    else
                    {
                        box.Text = e.KeyChar.ToString() + curText;
                        box.SelectionStart = 1;
                        e.Handled = true;
                    }
                }
            }
        }

        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            // Pasted text is checked and formatted like text set through strText.
            if (e.Control && e.KeyCode == Keys.V)
            {
                strText = box.Text;
                return;
            }
            // Every other key release re-parses the box. The text after the sign must split into
            // exactly three colon parts; otherwise degrees, minutes and seconds are zero and only
            // the stored text is reset, not the box. For example, " 012:30:00.000000" gives Angle
            // 12.5.
            text = box.Text;
            double df;
            double dg;
            double dh;
            string[] strArr = new string[3];
            strArr = text.Length > 0 ? text.Substring(1).Split(':') : new string[0];

            if (strArr.Length == 3)
            {
                try
                {
                    df = Double.Parse(strArr[0]);
                    dg = Double.Parse(strArr[1]);
                    dh = Double.Parse(strArr[2]);
                }
                catch (FormatException)
                {
                    dh = dg = df = 0;

                    text = " 000:00:00.000000";
                }
            }
            else
            {
                dh = dg = df = 0;

                text = " 000:00:00.000000";
            }

            angle = df + dg / 60 + dh / 3600;
            radian = angle / 180 * Math.PI;

            // Only a leading '-' makes the result negative.
            if (text.Substring(0, 1).Equals("-"))
            {
                angle = -angle;
                radian = -radian;
            }
        }
    }
}
