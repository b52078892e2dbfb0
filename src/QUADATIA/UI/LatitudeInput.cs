/*
 * Holds one latitude in three forms kept in step: radians, signed degrees, and a
 * degrees-minutes-seconds string with an N/S suffix. It can also tie them to a WinForms TextBox.
 * Each property setter recomputes the other two forms and, when a box is registered, writes the
 * text back into it. Regist attaches the box, caps its length, parses its current text and hooks
 * the key handlers, and UnRegist undoes this. While a box is attached, key presses overwrite
 * digits in place within a fixed-width layout, and each key release reparses the box text into the
 * angles.
 */
using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace QUADATIA.UI
{
    public class LatitudeInput
    {
        /// <summary>
        /// Latitude in radians, within [-π/2, π/2] when set through latRadian.
        /// </summary>
        double m_latRadian;
        /// <summary>
        /// Signed latitude in degrees; negative means south.
        /// </summary>
        double m_latAngle;
        /// <summary>
        /// Display text, or a fixed placeholder string when the input could not be parsed.
        /// </summary>
        string m_strText;

        /// <summary>
        /// Starts with the placeholder text and both angles at zero.
        /// </summary>
        public LatitudeInput()
        {
            m_strText = "Êäó¢º˛´ÌÎó";
        }

        public double latRadian
        {
            get { return m_latRadian; }
            set
            {
                // Brings the value into [-π/2, π/2] by steps of π; for example 2.0 becomes 2.0 − π
                // ≈ −1.1416.
                while (value > Math.PI / 2)
                    value -= Math.PI;

                while (value < -Math.PI / 2)
                    value += Math.PI;

                m_latRadian = value;

                // Adds 1e-9 degrees before truncation, so a degree value a hair below a whole
                // minute or degree after radian conversion is cut at the intended unit.
                m_latAngle = m_latRadian * 180 / Math.PI + 0.000000001;

                double latAbs = m_latAngle;
                if (m_latAngle < 0)
                    latAbs = 0.0 - m_latAngle;

                // Splits the absolute degrees by truncation: 12.5125 gives 12 degrees, 30.75 → 30
                // minutes, and (12.5125 − 12 − 0.5) × 3600 = 45 seconds, so the text is
                // "12-30-45.000000N".
                int latTemp = (int)latAbs;

                double latTempMin = (latAbs - latTemp) * 60;

                int latTempMin1 = (int)latTempMin;

                double latTempSec = (latAbs - latTemp - latTempMin1 / 60.0) * 3600;

                // Hemisphere comes from the sign of the folded radian value, so zero is shown as
                // N.
                if (value < 0)
                {
                    m_strText = (latTemp).ToString() + "-" + latTempMin1.ToString() + "-" + latTempSec.ToString("0.000000") + "S";
                }
                else
                {
                    m_strText = (latTemp).ToString() + "-" + latTempMin1.ToString() + "-" + latTempSec.ToString("0.000000") + "N";
                }

                // The strText getter returns the text just built, so the box shows the new value
                // without reparsing.
                if (m_txtControl != null)
                    m_txtControl.Text = strText;
            }
        }
        public double latAngle
        {
            get { return m_latAngle; }
            set
            {
                // Unlike latRadian, out-of-range degrees are rejected with an exception rather
                // than folded.
                if (value > 90 || value < -90)
                    throw new Exception("Êäó¢»°Öµ·¶Î§Îª-90~90¶È");

                m_latAngle = value;

                // No 1e-9 nudge here, so the seconds come straight from the given degrees.
                m_latRadian = value * Math.PI / 180;

                double latAbs = value;
                if (value < 0)
                    latAbs = -value;

                int latTemp = (int)latAbs;

                double latTempMin = (latAbs - latTemp) * 60;

                int latTempMin1 = (int)latTempMin;

                double latTempSec = (latAbs - latTemp - latTempMin1 / 60.0) * 3600;

                if (value < 0)
                {
                    m_strText = (latTemp).ToString() + "-" + latTempMin1.ToString() + "-" + latTempSec.ToString("0.000000") + "S";
                }
                else
                {
                    m_strText = (latTemp).ToString() + "-" + latTempMin1.ToString() + "-" + latTempSec.ToString("0.000000") + "N";
                }

                if (m_txtControl != null)
                    m_txtControl.Text = strText;

            }
        }
        public string strText
        {
            get { return m_strText; }
            set
            {
                // Null or empty input resets to the placeholder text and zero angles.
                if (value == null || value.Length == 0)
                {
                    m_strText = "Êäó¢º˛´ÌÎó";
                    m_latAngle = 0;
                    m_latRadian = 0;
                }
                else
                {
                    string first = value.Substring(0, 1);
                    string last = value.Substring(value.Length - 1, 1);
                    // The suffix is recognised in either case.
                    bool hasSuffix = last.Equals(@"N") || last.Equals(@"S") || last.Equals(@"n") || last.Equals(@"s");

                    // Nonempty input reads the registered box's MaxLength, so it must only be
                    // assigned after Regist. A short value loses a leading sign or one leading
                    // zero. When it has no suffix, one is inferred: "-30-15-10" becomes
                    // "30-15-10S" and "30-15-10" becomes "30-15-10N".
                    if (value.Length < m_txtControl.MaxLength)
                    {
                        if (hasSuffix)
                        {
                            if (first == "+" || first == "-" || first.Equals(@"0"))
                                value = value.Substring(1);
                        }
                        else if (first == "+" || first.Equals(@"0"))
                            value = value.Substring(1) + "N";
                        else if (first == "-")
                            value = value.Substring(1) + "S";
                        else
                            value = value + "N";
                    }
                    else
                    {
                        // At or above the box limit, the body is cut to MaxLength − 1 characters
                        // and the suffix is put back, so the result fits the box.
                        if (hasSuffix)
                        {
                            if (first == "+" || first == "-" || first.Equals(@"0"))
                                value = value.Substring(1, m_txtControl.MaxLength - 1) + value.Substring(value.Length - 1);
                            else
                                value = value.Substring(0, m_txtControl.MaxLength - 1) + value.Substring(value.Length - 1);
                        }
                        else if (first == "+" || first.Equals(@"0"))
                            value = value.Substring(1, m_txtControl.MaxLength - 1) + "N";
                        else if (first == "-")
                            value = value.Substring(1, m_txtControl.MaxLength - 1) + "S";
                        else
                            value = value.Substring(0, m_txtControl.MaxLength - 1) + "N";
                    }

                    // Requires degrees without a leading zero (or 0. followed by digits that are
                    // not all zero). Next come either minutes 10–59 and seconds, or "0-" and a
                    // number without a leading zero. The value must end in a suffix.
                    Regex reg = new Regex(@"^(?:[1-9][0-9]*(?:\.[0-9]+)?|0\.(?!0+$)[0-9]+)-([1-5][0-9]-[0-9]+(?:\.[0-9]+)?|0-[1-9][0-9]*(?:\.[0-9]+)?)[N|S]$");
                    // Drops the suffix and trims colons from both ends before splitting.
                    string strTexts = value.Substring(0, value.Length - 1).Trim(':');

                    double dd = 0, hh = 0, ss = 0;

                    if (reg.IsMatch(value))
                    {
                        // A value that matches the pattern always splits into three dash-separated
                        // fields.
                        string[] strs = strTexts.Split('-');

                        switch (strs.Length)
                        {
                            case 3:
                                dd = double.Parse(strs[0]);
                                hh = double.Parse(strs[1]);
                                ss = double.Parse(strs[2]);
                                break;
                            case 2:
                                dd = double.Parse(strs[0]);
                                hh = double.Parse(strs[1]);
                                ss = 0;
                                break;
                            case 1:
                                dd = double.Parse(strs[0]);
                                hh = 0;
                                ss = 0;
                                break;
                            default:
                                dd = 0;
                                hh = 0;
                                ss = 0;
                                break;
                        }

                        // Rebuilds the text in normalised form, with seconds to six decimals and
                        // the suffix kept.
                        m_strText = dd.ToString() + "-" + hh.ToString() + "-" + ss.ToString("0.000000") + value.Substring(value.Length - 1);

                        // For "12-30-45S": 12 + 30/60 + 45/3600 = 12.5125, which is negated below
                        // to −12.5125.
                        m_latAngle = dd + hh / 60 + ss / 3600;

                        m_latRadian = m_latAngle / 180 * Math.PI;

                        // Only an uppercase S makes the angles negative.
                        if (value.Substring(value.Length - 1, 1).Equals(@"S"))
                        {
                            m_latAngle = -m_latAngle;
                            m_latRadian = -m_latRadian;
                        }
                    }
                    else
                    {
                        m_strText = "Êäó¢º˛´ÌÎó";
                        m_latAngle = 0;
                        m_latRadian = 0;
                    }
                }

                if (m_txtControl != null)
                    m_txtControl.Text = m_strText;
            }
        }

        TextBox m_txtControl;
        public void Regist(TextBox hostTextbox)
        {
            m_txtControl = hostTextbox;
            // 15 is the width of the "00:00:00.00000N" layout that KeyPressEvent edits; position
            // 14 holds the suffix.
            m_txtControl.MaxLength = 15;
            // Runs after the field is set, because the strText setter reads the box's MaxLength.
            this.strText = m_txtControl.Text;
            // KeyDown goes to DeleteButton, KeyUp to KeyDownEvent, and KeyPress to KeyPressEvent.
            m_txtControl.KeyDown += new KeyEventHandler(DeleteButton);
            m_txtControl.KeyUp += new KeyEventHandler(KeyDownEvent);
            m_txtControl.KeyPress += new KeyPressEventHandler(KeyPressEvent);

        }
        public void UnRegist()
        {
            if (m_txtControl != null)
            {
                // Fresh delegates still unsubscribe, because delegate equality compares target and
                // method.
                m_txtControl.KeyPress -= new KeyPressEventHandler(KeyPressEvent);
                m_txtControl.KeyUp -= new KeyEventHandler(KeyDownEvent);
                m_txtControl.KeyDown -= new KeyEventHandler(DeleteButton);
                // Restores the standard TextBox default length limit.
                m_txtControl.MaxLength = 32767;
                m_txtControl = null;
            }
        }

        /// <summary>
        /// Delete°¢Back°¢¡ûKeyÀ¿ µ„
        /// </summary>
        void DeleteButton(object c, KeyEventArgs e)
        {
            // KeyData equals Keys.Delete only when no modifier is held; every other key passes
            // through.
            if (e.KeyData == Keys.Delete)
            {
                e.Handled = true;//‘⁄’‚¿Ô œ‘ æµÿ∏¯ ‰»Îøÿº˛¡À“ª∏ˆœ˚œ¢£¨—⁄’÷œ˚œ¢∫Û£¨≤ª”√‘Ÿ¥¶¿Ì£¨∂¯£¨ø…“‘◊‘»•¥¶¿Ì£¨¡Ài’—˘µƒ¥˙¬Î£¨µ´«“÷ª–Ë“™◊‘ºÚ»•¥∫––
            }
        }

        /// <summary>
        /// ’˝‘Ú±Ì¥Ô Ω
        /// </summary>
        void KeyPressEvent(object c, KeyPressEventArgs e)
        {
            string text = null;
            Regex reg = null, reg1 = null;
            int selStart = 0;

            // A read-only box swallows every key press.
            if (m_txtControl.ReadOnly)
            {
                e.Handled = true;
                return;
            }

            // Ctrl+V and Ctrl+C arrive as control characters 22 and 3 and are left to the box.
            if (e.KeyChar == (char)22 || e.KeyChar == (char)3) return;

            // Collapses any selection so each edit acts at the caret only.
            if (m_txtControl.SelectionLength > 0)
                m_txtControl.SelectionLength = 0;

            text = m_txtControl.Text;
            selStart = m_txtControl.SelectionStart;

            if (e.KeyChar == (char)Keys.Back)
            {
                // At the end of the text, Backspace only moves the caret back one place.
                if (selStart == m_txtControl.MaxLength)
                {
                    m_txtControl.SelectionStart = m_txtControl.MaxLength - 1;
                    e.Handled = true;
                    return;
                }

                if (selStart <= 0) return;

                // A caret just after a separator at index 2, 5 or 8 steps over it, so the
                // separator is never replaced.
                if (selStart == 3)
                    selStart = 2;
                else if (selStart == 6)
                    selStart = 5;
                else if (selStart == 9)
                    selStart = 8;

                // Replaces the character before the caret with "0" to keep the width fixed. With
                // the caret at 4 in "12:34:56.78901N", the result is "12:04:56.78901N" with the
                // caret at 3.
                m_txtControl.Text = text.Substring(0, selStart - 1) + "0" + text.Substring(selStart);
                m_txtControl.SelectionStart = selStart - 1;
                e.Handled = true;
                return;
            }

            if (char.IsNumber(e.KeyChar))
            {
                // At the suffix slot, digits get default handling.
                if (selStart >= m_txtControl.MaxLength - 1) return;

                // Skips the separator positions of the fixed layout.
                if (selStart == 2 || selStart == 5 || selStart == 8)
                    selStart++;

                if (selStart >= text.Length)
                {
                    e.Handled = true;
                    return;
                }

                // Overwrites the character at the caret instead of inserting one.
                string newText = text.Substring(0, selStart) + e.KeyChar.ToString() + text.Substring(selStart + 1);

                reg = new Regex(@"^(?:[1-9][0-9]*(?:\.[0-9]+)?|0\.(?!0+$)[0-9]+)-([1-5][0-9]-[0-9]+(?:\.[0-9]+)?|0-[1-9][0-9]*(?:\.[0-9]+)?)[N|S]$");
                // Accepts the edit if the result fits the dash form or the colon layout, for
                // example "12:30:45.00000N".
                if (reg.IsMatch(newText) || Regex.IsMatch(newText, @"^[0-9]{2}:[0-5][0-9]:[0-5][0-9]\.[0-9]{5}[NS]$"))
                {
                    m_txtControl.Text = newText;
                    m_txtControl.SelectionStart = selStart + 1;
                    e.Handled = true;
                    return;
                }

                reg1 = new Regex(@"^\d+(\.\d+)?$");
                // A bare number with no separators or suffix is replaced by the zero template,
                // with the caret at 1.
                if (reg1.IsMatch(newText))
                {
                    m_txtControl.Text = "00:00:00.00000N";
                    m_txtControl.SelectionStart = 1;
                }
                // Any other digit edit is discarded.
                e.Handled = true;
                return;
            }

            // Non-digit keys only act at the suffix slot; elsewhere they get default handling.
            if (selStart != m_txtControl.MaxLength - 1) return;

            string upper = e.KeyChar.ToString().ToUpper();
            // N or S in either case replaces the suffix in uppercase.
            if (upper == "N" || upper == "S")
            {
                m_txtControl.Text = text.Substring(0, selStart) + upper;
                m_txtControl.SelectionStart = selStart + 1;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Õ®π˝±À ¬º˛ ±±£¡Ù‰Ø÷–µƒ◊÷∑˚¥Æµƒ∏Û Ω
        /// </summary>
        void KeyDownEvent(object c, KeyEventArgs e)
        {
            double dd = 0, hh = 0, ss = 0;
            string[] strs = new string[3];

            // Runs on key release. It reparses the box text into the angles but does not write
            // back to the box.
            m_strText = m_txtControl.Text;

            // Drops the last character, taken as the suffix, and splits on both ':' and '-'.
            strs = m_strText.Length > 0 ? m_strText.Substring(0, m_strText.Length - 1).Split(':', '-') : new string[0];

            // Only exactly three colon- or dash-separated numeric fields are parsed. Otherwise the
            // angles become zero and the text becomes the placeholder.
            if (strs.Length != 3 || !double.TryParse(strs[0], out dd) || !double.TryParse(strs[1], out hh) || !double.TryParse(strs[2], out ss))
            {
                dd = 0;
                hh = 0;
                ss = 0;

                // The placeholder also ensures the suffix check below has a last character to read
                // when the box was empty.
                m_strText = "Êäó¢º˛´ÌÎó";
            }

            // For "12:30:45.00000N" the fields are 12, 30 and 45.00000, which give 12.5125
            // degrees.
            m_latAngle = dd + hh / 60 + ss / 3600;

            m_latRadian = m_latAngle / 180 * Math.PI;

            // As in the strText setter, only an uppercase S negates the angles.
            if (m_strText.Substring(m_strText.Length - 1, 1).Equals(@"S"))
            {
                m_latAngle = -m_latAngle;
                m_latRadian = -m_latRadian;
            }
        }
    }
}
