using System;
using System.Windows.Forms;
using System.Text;

namespace QUADATIA.UI
{
    /// <summary>
    /// Keeps a bound TextBox holding digits grouped in threes with a space after each full group:
    /// it filters and rewrites keystrokes itself, reformats any other text change, and mirrors the
    /// shown text in strText.
    /// </summary>
    public class RegeditCodeInput
    {
        /// <summary>
        /// Holds the grouped text: the setter stores the formatted value, while OnKeyUp copies the
        /// TextBox text in as it stands.
        /// </summary>
        string strText_ = "";

        /// <summary>
        /// Null until Regist and again after UnRegist; every handler assumes it is set.
        /// </summary>
        System.Windows.Forms.TextBox tbx_hostTextbox;

        public string strText
        {
            get
            {
                return strText_;
            }
            set
            {
                if (value == null || value.Length == 0)
                {
                    strText_ = "";
                }
                else
                {
                    // Spaces are stripped first, so text that is already grouped is regrouped
                    // rather than getting extra spaces.
                    strText_ = value.Replace(" ", "");

                    // 每3位插入一个空格
                    int nLength = strText_.Length;
                    // Each insert lands at i plus the number of spaces added so far. For "123456":
                    // i=3 gives "123 456", then i=6 inserts at 7, giving "123 456 ", so a length
                    // that is a multiple of three ends with a trailing space.
                    for (int i = 3; i <= nLength; i += 3)
                    {
                        if (i % 3 == 0)
                            strText_ = strText_.Insert(i + strText_.Length - nLength, " ");
                    }
                }

                // 同步TextBox 内容
                if (tbx_hostTextbox != null)
                {
                    // The handler is detached while Text is written so that
                    // OnTextbox_hostTextbox_TextChanged, which itself sets strText, does not run
                    // again on this write.
                    tbx_hostTextbox.TextChanged -= new EventHandler(this.OnTextbox_hostTextbox_TextChanged);
                    tbx_hostTextbox.Text = strText_;
                    tbx_hostTextbox.TextChanged += new EventHandler(this.OnTextbox_hostTextbox_TextChanged);
                }
            }
        }

        /// <summary>
        /// 注册绑定对象
        /// </summary>
        /// <param name="hostTextbox"></param>
        public void Regist(System.Windows.Forms.TextBox hostTextbox)
        {
            tbx_hostTextbox = hostTextbox;

            // This runs while TextChanged is not yet hooked, so the existing text is formatted
            // once without the caret adjustment.
            strText = tbx_hostTextbox.Text;

            // 绑定到规则输入对象
            tbx_hostTextbox.KeyPress += new KeyPressEventHandler(this.OnHostTextboxKeyPress);
            tbx_hostTextbox.KeyUp += new KeyEventHandler(this.OnKeyUp);
            // Removing before adding keeps a repeated Regist from firing TextChanged twice.
            tbx_hostTextbox.TextChanged -= new EventHandler(this.OnTextbox_hostTextbox_TextChanged);
            tbx_hostTextbox.TextChanged += new EventHandler(this.OnTextbox_hostTextbox_TextChanged);
        }

        /// <summary>
        /// 取消绑定TextBox控件
        /// </summary>
        public void UnRegist()
        {
            if (tbx_hostTextbox != null)
            {
                tbx_hostTextbox.TextChanged -= new EventHandler(this.OnTextbox_hostTextbox_TextChanged);
                tbx_hostTextbox.KeyPress -= new KeyPressEventHandler(this.OnHostTextboxKeyPress);
                tbx_hostTextbox.KeyUp -= new KeyEventHandler(this.OnKeyUp);

                tbx_hostTextbox = null;
            }
        }

        #region 内部方法
        /// <summary>
        /// 根据输入屏蔽用户的字符输入到绑定的TextBox
        /// </summary>
        /// <param name="c"></param>
        /// <param name="e"></param>
        private void OnHostTextboxKeyPress(Object c, KeyPressEventArgs e)
        {
            try
            {
                // 只读时屏蔽所有输入
                if (tbx_hostTextbox.ReadOnly)
                {
                    e.Handled = true;
                    return;
                }

                // 放行 Ctrl+V, Ctrl+X, Ctrl+C
                if (e.KeyChar == 22 || e.KeyChar == 24 || e.KeyChar == 3)
                    return;

                bool isBackSpace = (e.KeyChar == '\b');
                // Only digits and backspace go on to be applied by hand; every other character is
                // swallowed.
                if (!Char.IsNumber(e.KeyChar) && !isBackSpace)
                {
                    e.Handled = true;
                    return;
                }

                int nPos = tbx_hostTextbox.SelectionStart;
                string strText_bak = tbx_hostTextbox.Text;

                // A selection is removed first; a typed digit then goes in at its start, and a
                // backspace removes only the selection.
                if (tbx_hostTextbox.SelectionLength > 0)
                {
                    // 删除选中的内容
                    strText_bak = strText_bak.Remove(nPos, tbx_hostTextbox.SelectionLength);
                }
                else if (isBackSpace)
                {
                    if (nPos == 0)
                    {
                        e.Handled = true;
                        return;
                    }

                    nPos--;
                    // The character before the caret is removed, which may be a group space, e.g.
                    // "123 " becomes "123".
                    strText_bak = strText_bak.Remove(nPos, 1);

                    // 删除的是最后一个字符
                    if (nPos == strText_bak.Length)
                    {
                        tbx_hostTextbox.TextChanged -= new EventHandler(this.OnTextbox_hostTextbox_TextChanged);
                        tbx_hostTextbox.Text = strText_bak;
                        tbx_hostTextbox.TextChanged += new EventHandler(this.OnTextbox_hostTextbox_TextChanged);

                        tbx_hostTextbox.SelectionStart = strText_bak.Length;
                        e.Handled = true;
                        return;
                    }
                }

                string strInput = isBackSpace ? "" : e.KeyChar.ToString();

                // In the grouped form spaces sit at indexes 3, 7, 11…, so (length - 3) % 4 == 0
                // means the next slot is a space. Typing 3 after "12" gives "123", and the second
                // check makes it "123 ".
                if (nPos == strText_bak.Length)
                {
                    // 在末尾输入, 每3位后补空格
                    if ((strText_bak.Length - 3) % 4 == 0)
                        strText_bak += " ";
                    strText_bak += strInput;
                    if ((strText_bak.Length - 3) % 4 == 0)
                        strText_bak += " ";

                    tbx_hostTextbox.TextChanged -= new EventHandler(this.OnTextbox_hostTextbox_TextChanged);
                    tbx_hostTextbox.Text = strText_bak;
                    tbx_hostTextbox.TextChanged += new EventHandler(this.OnTextbox_hostTextbox_TextChanged);

                    tbx_hostTextbox.SelectionStart = strText_bak.Length;
                }
                else
                {
                    // 重新排列光标之后的内容
                    string strPreString = strText_bak.Substring(0, nPos);
                    // Everything after the caret, with the new digit put in front, is stripped of
                    // spaces and regrouped, while the text before the caret is kept as it is.
                    StringBuilder sbAfter = new StringBuilder(strInput + strText_bak.Substring(nPos, strText_bak.Length - nPos));
                    sbAfter.Replace(" ", "");

                    int nDigitCount = sbAfter.Length;
                    int nSpacePos = nPos;
                    bool isSpaceAtCaret = false;
                    for (int i = 0; i < nDigitCount; i++)
                    {
                        // nSpacePos + i is the index that digit i will have in the final text, and
                        // a space is inserted before it when that index is a space slot. For "123
                        // 456" with the caret at 2, typing 9 gives "129 345 6".
                        if ((nSpacePos + i - 3) % 4 == 0)
                        {
                            sbAfter.Insert(i + nSpacePos - nPos, " ");
                            nSpacePos++;
                            if (i == 0)
                                isSpaceAtCaret = true;
                        }
                    }

                    tbx_hostTextbox.TextChanged -= new EventHandler(this.OnTextbox_hostTextbox_TextChanged);
                    tbx_hostTextbox.Text = strPreString + sbAfter.ToString();
                    tbx_hostTextbox.TextChanged += new EventHandler(this.OnTextbox_hostTextbox_TextChanged);

                    if (nPos > tbx_hostTextbox.Text.Length)
                        tbx_hostTextbox.SelectionStart = tbx_hostTextbox.Text.Length;
                    else if (isBackSpace)
                        tbx_hostTextbox.SelectionStart = nPos;
                    else
                        tbx_hostTextbox.SelectionStart = nPos + (isSpaceAtCaret ? 1 : 0) + 1;
                }
            }
            catch
            {
                tbx_hostTextbox.TextChanged -= new EventHandler(this.OnTextbox_hostTextbox_TextChanged);
                // Any failure while rewriting clears the box, and the key is then left to the
                // control's normal handling, since Handled is not set.
                tbx_hostTextbox.Text = "";
                tbx_hostTextbox.TextChanged += new EventHandler(this.OnTextbox_hostTextbox_TextChanged);

                return;
            }

            // The text has already been rewritten here, so the control must not insert the key
            // itself.
            e.Handled = true;// 无论如何屏蔽该按键
        }

        /// <summary>
        /// 同步规则文本
        /// </summary>
        /// <param name="c"></param>
        /// <param name="e"></param>
        private void OnKeyUp(Object c, KeyEventArgs e)
        {
            // The text is taken without regrouping; edits that went through KeyPress are already
            // grouped.
            strText_ = tbx_hostTextbox.Text;
        }

        /// <summary>
        /// 内容变化时重新格式化该TextBox的值, 并保持光标位置
        /// </summary>
        /// <param name="c"></param>
        /// <param name="e"></param>
        private void OnTextbox_hostTextbox_TextChanged(Object c, EventArgs e)
        {
            // 还原光标的位置
            int nSelectionStart = tbx_hostTextbox.SelectionStart;

            string strOldText = tbx_hostTextbox.Text;

            // Reformats changes that did not go through KeyPress, such as a paste, through the
            // strText setter.
            strText = strOldText;

            // The caret moves by the change in length, e.g. pasting "123456" into an empty box
            // moves it from 6 to 8 in "123 456 ".
            tbx_hostTextbox.SelectionStart = nSelectionStart + strText.Length - strOldText.Length;
        }
        #endregion
    }
}
