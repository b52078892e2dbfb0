/*
 * Keeps one latitude in three synchronized forms (radians, signed degrees, and a 16-character text
 * dd:mm:ss.ssssss followed by N or S) and can drive a TextBox with it. Each setter rebuilds the
 * other forms from its input and writes the text to a registered box, with south as the negative
 * sign. Regist attaches the box with a 16-character limit, normalizes its text through strText and
 * hooks key events. OnKeyPress edits digits in place by adjusting the text and leaving part of
 * each keystroke to the box's default handling. OnKeyUp parses whatever the box shows back into
 * degrees and radians.
 */
using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace QUADATIA.CoordSetCE
{
    /// <summary>
    /// 纬度输入类。可采用"-30°"或"-30:00:00.000000N"形式输入，两者可相互转换，文本格式为"dd:mm:ss.dddddds"。
    /// </summary>
    public class LatitudeInput
    {
        //弧度角存储字段。
        private double radian = 0;

        //角度角存储字段。
        private double angle = 0;

        //文本存储字段。
        private string text = "00:00:00.000000N";

        //输入框字段。
        private TextBox box;

        /// <summary>
        /// 纬度弧度角值。
        /// </summary>
        public double latRadian
        {
            get { return radian; }
            // Values above π/2 have π subtracted and values below -π/2 have π added until they lie
            // in -π/2..π/2, so 0.75π becomes -0.25π and is shown as south. The hemisphere letter
            // follows the sign of the radian value; the digits come from the magnitude of the
            // degree value.
            set
            {
                while (value > Math.PI / 2) value -= Math.PI;

                while (value < -Math.PI / 2) value += Math.PI;

                radian = value;

                // The 1E-9 is added to the signed degree value before its magnitude is taken, and
                // latAngle keeps that offset.
                angle = radian * 180 / Math.PI + 1E-9;

                double deg = angle;

                if (deg < 0) deg = -angle;

                // Whole degrees and minutes are truncated and seconds take the remainder: 30.5
                // gives 30, 30 and 0.
                int degF = (int)deg;
                int min = (int)((deg - degF) * 60);
                double sec = (deg - degF - (double)(min) / 60) * 3600;

                if (radian < 0)
                {
                    text = degF.ToString("00") + ":" + min.ToString("00") + ":" + sec.ToString("00.000000") + "S";
                }
                else
                {
                    text = degF.ToString("00") + ":" + min.ToString("00") + ":" + sec.ToString("00.000000") + "N";
                }

                if (box != null) box.Text = text;
            }
        }

        /// <summary>
        /// 纬度角度值。
        /// </summary>
        public double latAngle
        {
            get { return angle; }
            // Out-of-range values throw instead of being folded as in latRadian; ±90 itself is
            // allowed. For example, -30.5 gives "30:30:00.000000S" and latRadian about -0.532.
            set
            {
                if (value > 90 || value < -90) throw new Exception("Value range exceeds the limit");

                angle = value;
                radian = value * Math.PI / 180;

                double deg = value;

                if (deg < 0) deg = -value;

                int degF = (int)deg;
                int min = (int)((deg - degF) * 60);
                double sec = (deg - degF - (double)(min) / 60) * 3600;

                if (value < 0)
                {
                    text = degF.ToString("00") + ":" + min.ToString("00") + ":" + sec.ToString("00.000000") + "S";
                }
                else
                {
                    text = degF.ToString("00") + ":" + min.ToString("00") + ":" + sec.ToString("00.000000") + "N";
                }

                if (box != null) box.Text = text;
            }
        }

        /// <summary>
        /// 纬度格式化字符串。
        /// </summary>
        public string strText
        {
            get { return text; }
            // Normalizes the input to an unsigned body ending in a hemisphere letter, validates it
            // and rebuilds the text; empty input or a failed match resets all forms to zero at
            // north. A trailing N, S, n or s is kept and any leading sign dropped. Without a
            // letter, a leading '-' becomes S and anything else N. For example, "-30:30" becomes
            // "30:30S", then "30:30:00.000000S" with latAngle -30.5.
            set
            {
                string[] strArr;
                int deg, min;
                double sec;

                if (value != null) value = value.Trim();

                if (value == null || value.Length == 0)
                {
                    text = "00:00:00.000000N";
                    angle = 0;
                    radian = 0;
                }
                else
                {
                    // At or over the box length (16), any leading sign is dropped and the body cut
                    // so that body plus hemisphere letter fills exactly MaxLength.
                    if (value.Length >= MaxLength)
                    {
                        if (value.Substring(value.Length - 1).Equals("N") || value.Substring(value.Length - 1).Equals("S")
                            || value.Substring(value.Length - 1).Equals("n") || value.Substring(value.Length - 1).Equals("s"))
                        {
                            if (value.Substring(0, 1).Equals("+") || value.Substring(0, 1).Equals("-") || value.Substring(0, 1).Equals(" "))
                            {
                                value = value.Substring(1, MaxLength - 1) + value.Substring(value.Length - 1);
                            }
                            else
                            {
                                value = value.Substring(0, MaxLength - 1) + value.Substring(value.Length - 1);
                            }
                        }
                        else
                        {
                            if (value.Substring(0, 1).Equals("+") || value.Substring(0, 1).Equals(" "))
                            {
                                value = value.Substring(1, MaxLength - 1) + "N";
                            }
                            else if (value.Substring(0, 1).Equals("-"))
                            {
                                value = value.Substring(1, MaxLength - 1) + "S";
                            }
                            else
                            {
                                value = value.Substring(0, MaxLength - 1) + "N";
                            }
                        }
                    }
                    else
                    {
                        // Below the length limit nothing is cut; only the sign is turned into a
                        // letter as above.
                        if (value.Substring(value.Length - 1).Equals("N") || value.Substring(value.Length - 1).Equals("S")
                            || value.Substring(value.Length - 1).Equals("n") || value.Substring(value.Length - 1).Equals("s"))
                        {
                            if (value.Substring(0, 1).Equals("+") || value.Substring(0, 1).Equals("-") || value.Substring(0, 1).Equals(" "))
                            {
                                value = value.Substring(1);
                            }
                        }
                        else
                        {
                            if (value.Substring(0, 1).Equals("+") || value.Substring(0, 1).Equals(" "))
                            {
                                value = value.Substring(1) + "N";
                            }
                            else if (value.Substring(0, 1).Equals("-"))
                            {
                                value = value.Substring(1) + "S";
                            }
                            else
                            {
                                value = value + "N";
                            }
                        }
                    }

                    //检查输入字符串格式化
                    Regex r = new Regex(@"^(?:(?<d>\d|0?[0-8]\d)((:(?<min>\d|[0-5]\d)(:(?<sec>((?:\d|[0-5]\d)(?:\.\d{0,6})?|(60(?:\.0*)?))))?)?|(:(60(:(?<sec>00?(?:.0{0,6})?))?)?)?)|(?<d>90)(:(?<min>00?)(:(?<sec>00?(?:.0{0,6})?))?)?)(?<mark>[NEWS])?$");

                    string fullStr = value.Substring(0, value.Length);
                    // fullStr is the body without its final letter and without colons at either
                    // end, while the match is run on the whole value including the letter.
                    fullStr = fullStr.Substring(0, fullStr.Length - 1).Trim(':');

                    if (r.IsMatch(value))
                    {
                        strArr = new string[3];
                        strArr = fullStr.Split(':');

                        // The count of colon-separated parts decides which fields were given;
                        // missing minutes or seconds count as zero.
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

                        // The last character of value is copied into the text as given, and only
                        // an uppercase S makes the value negative.
                        text = deg.ToString("00") + ":" + min.ToString("00") + ":" + sec.ToString("00.000000") + value.Substring(value.Length - 1);
                        angle = deg + (double)min / 60 + sec / 3600;
                        radian = angle / 180 * Math.PI;

                        if (value.Substring(value.Length - 1).Equals("S"))
                        {
                            angle = -angle;
                            radian = -radian;
                        }
                    }
                    else
                    {
                        text = "00:00:00.000000N";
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
            get { return box != null ? box.MaxLength : 16; }
        }

        /// <summary>
        /// 注册 TextBox 输入框。
        /// </summary>
        /// <param name="hostTextbox">文本框。</param>
        public void Regist(TextBox hostTextbox)
        {
            // The box is stored before strText runs so that MaxLength reads the 16 set here and
            // the normalized text goes back into the box.
            box = hostTextbox;
            box.MaxLength = 16;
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
            // Does nothing without a box; otherwise it unhooks the handlers and puts back the
            // TextBox default limit of 32767.
            bool flag = box == null;
            if (!flag)
            {
                box.KeyDown -= new KeyEventHandler(OnKeyDown);
                box.KeyPress -= new KeyPressEventHandler(OnKeyPress);
                box.KeyUp -= new KeyEventHandler(OnKeyUp);
                box.MaxLength = 32767;
                box = null;
            }
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Marking Delete handled keeps it from shortening the fixed-width text; erasing goes
            // through backspace in OnKeyPress.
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

                string curText;

                curText = box.Text;
                // There is no sign character, so index is the caret position in the box text
                // itself: digits at 0-1, 3-4, 6-7 and 9-14, separators at 2, 5 and 8, and the
                // letter at 15.
                int index = box.SelectionStart;

                // Backspace at the very end only moves the caret before the letter.
                if (e.KeyChar == 8)
                {
                    //退格键
                    if (index == box.MaxLength)
                    {
                        box.SelectionStart = box.MaxLength - 1;
                        e.Handled = true;
                    }
                    else if (index > 0)
                    {
                        // A caret just after a separator is moved before it. A 0 is then inserted
                        // at index and the key is left unhandled, so the box's own backspace
                        // deletes the character before the caret, replacing it with 0 and keeping
                        // the length. For example, caret 3 in "35:..." inserts 0 at 2 to give
                        // "350:...", and the default backspace removes the 5, leaving "30:..."
                        // with the caret at 1.
                        if (index == 3)
                        {
                            index = 2;
                        }
                        else if (index == 6)
                        {
                            index = 5;
                        }
                        else if (index == 9)
                        {
                            index = 8;
                        }

                        curText = curText.Insert(index, "0");
                        box.Text = curText;
                        box.SelectionStart = index;
                    }
                }
                else if (Char.IsNumber(e.KeyChar))
                {
                    // Separators at 2, 5 and 8 are stepped over, and the candidate with the digit
                    // overwriting index is checked against the strText pattern.
                    if (index < box.MaxLength - 1)
                    {
                        switch (index)
                        {
                            case 2:
                            case 5:
                            case 8:
                                index++;
                                break;
                            default:
                                break;
                        }

                        string newText = index < curText.Length
                            ? curText.Substring(0, index) + e.KeyChar.ToString() + curText.Substring(index + 1)
                            : curText + e.KeyChar.ToString();

                        Regex r = new Regex(@"^(?:(?<d>\d|0?[0-8]\d)((:(?<min>\d|[0-5]\d)(:(?<sec>((?:\d|[0-5]\d)(?:\.\d{0,6})?|(60(?:\.0*)?))))?)?|(:(60(:(?<sec>00?(?:.0{0,6})?))?)?)?)|(?<d>90)(:(?<min>00?)(:(?<sec>00?(?:.0{0,6})?))?)?)(?<mark>[NEWS])?$");

                        // A rejected digit is discarded, except that a rejected 15-character text
                        // starting with 9 resets the box to 90 degrees north.
                        if (!r.IsMatch(newText))
                        {
                            Regex r1 = new Regex(@"^9.{14}$");
                            if (r1.IsMatch(newText))
                            {
                                box.Text = "90:00:00.000000N";
                                box.SelectionStart = 1;
                            }

                            e.Handled = true;
                            return;
                        }

                        //输入数值
                        if (index < curText.Length) curText = curText.Remove(index, 1);
                        // curText has just lost the character at index, and the key is left
                        // unhandled, so the box inserts the typed digit at the caret in its place.
                        // For example, caret 2 and key 5 on "30:00:..." give index 3; the 0 there
                        // is removed and the box inserts 5, yielding "30:50:...".
                        box.Text = curText;
                        box.SelectionStart = Math.Min(index, curText.Length);
                    }
                }
                else if (index == box.MaxLength - 1)
                {
                    if (e.KeyChar.ToString().Equals("N") || e.KeyChar.ToString().Equals("S")
                        || e.KeyChar.ToString().Equals("n") || e.KeyChar.ToString().Equals("s"))
                    {
                        box.Text = curText.Substring(0, index) + e.KeyChar.ToString().ToUpper();

                        box.SelectionStart = index + 1;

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
            // Every other key release re-parses the box. Everything before the final letter must
            // split into exactly three colon parts; otherwise the values become zero and only the
            // stored text resets to north, not the box. For example, "30:30:00.000000S" gives
            // latAngle -30.5.
            text = box.Text;
            double df;
            double dg;
            double dh;
            string[] strArr = new string[3];
            strArr = text.Length > 0 ? text.Substring(0, text.Length - 1).Split(':') : new string[0];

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

                    text = "00:00:00.000000N";
                }
            }
            else
            {
                dh = dg = df = 0;

                text = "00:00:00.000000N";
            }

            angle = df + dg / 60 + dh / 3600;
            radian = angle / 180 * Math.PI;

            //判断是否为南纬
            if (text.Substring(text.Length - 1).Equals("S"))
            {
                angle = -angle;
                radian = -radian;
            }
        }
    }
}
