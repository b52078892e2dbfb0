/*
 * A TextBox that switches between input modes (angle, latitude, longitude, numeric, integer,
 * registration code, plain text) by attaching one validator object at a time, chosen through the
 * InputType property. The mode field t drives every property: data, Text, Sign, Max and Min each
 * switch on it and forward to the matching validator, or fall back to the base TextBox text. All
 * six validators are built in the constructor and stay alive; changing InputType unregisters them
 * all and registers the chosen one on this box. Up and Down keys become simulated Shift+Tab and
 * Tab presses, so the arrows move focus between fields, and gaining focus selects all text.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using QUADATIA.UI.InputValiable;
using InputType = QUADATIA.CoordSetCE.InputType;

namespace QUADATIA.UI.Controls
{
    /// <summary>
    /// 针对各种数据输入要求设计的输入文本框
    /// </summary>
    public class QUADATIATextBox : TextBox
    {
        #region 变量
        private System.ComponentModel.IContainer components;//组建容器
        private QUADATIA.CoordSetCE.AngleInput angleInput1;//角度输入数据验证
        private QUADATIA.CoordSetCE.LatitudeInput latInput1;//纬度输入数据验证
        private LongitudeInput longInput1;//经度输入数据验证
        private NumberInput numInput1;//数字输入验证
        private IntNumberInput intInput1;//整数输入验证
        private RegeditCodeInput rcInput1;//注册码验证
        /// <summary>
        /// Current input mode; every property below switches on it.
        /// </summary>
        private InputType t;
        /// <summary>
        /// Only stored and returned by CaptionText; nothing in this class draws it.
        /// </summary>
        private string _CaptionText;
        #endregion
        #region 引入键盘模拟函数
        [DllImport("user32.dll", EntryPoint = "keybd_event")]
        static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, int dwExtraInfo);

        [DllImport("coredll.dll", EntryPoint = "keybd_event")]
        static extern void keybd_event_CE(byte bVk, byte bScan, uint dwFlags, int dwExtraInfo);

        /// <summary>
        /// Sends keybd_event through coredll on Windows CE and through user32 on other platforms.
        /// The arguments are the virtual key, scan code, flags (2 means key-up) and extra info.
        /// </summary>
        private static void SendKey(byte c, byte e, uint g, int h)
        {
            if (Environment.OSVersion.Platform == PlatformID.WinCE) //? PocketPC2003 : Desktop2000
                keybd_event_CE(c, e, g, h);
            else
                keybd_event(c, e, g, h);
        }
        #endregion
        protected override void Dispose(bool disposing)
        {
            // The component container is released only on explicit disposal, and only if it
            // exists; TextBox then releases its own resources.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);
        }

        public QUADATIATextBox()
        {
            _CaptionText = string.Empty;
            // All six validators are created up front, so the InputType setter can unregister each
            // one without null checks.
            angleInput1 = new QUADATIA.CoordSetCE.AngleInput();
            latInput1 = new QUADATIA.CoordSetCE.LatitudeInput();
            longInput1 = new LongitudeInput();
            numInput1 = new NumberInput();
            intInput1 = new IntNumberInput();
            rcInput1 = new RegeditCodeInput();
            InitializeComponent();
        }
        /// <summary>
        /// 键盘事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // The base handler runs first, so KeyDown subscribers see the arrow key before the
            // simulated keystrokes are sent.
            base.OnKeyDown(e);
            if (e.KeyValue == 40) //DOWN
            {
                // Down arrow is turned into a simulated Tab, moving focus to the next control in
                // tab order. A plain press (flag 0) is followed by the release (flag 2, key up), as
                // for Up below.
                SendKey((byte)Keys.Tab, 0, 0, 0);
                // A 20 ms pause separates the simulated press from the release.
                System.Threading.Thread.Sleep(20);
                SendKey((byte)Keys.Tab, 0, 2, 0);
            }
            else if (e.KeyValue == 38) //Up
            {
                // Shift is held while Tab is pressed and released, then Shift is released, giving
                // Shift+Tab, which moves focus to the previous control. Unlike Down, there is no
                // pause here.
                SendKey((byte)Keys.ShiftKey, 0, 0, 0);
                SendKey((byte)Keys.Tab, 0, 0, 0);
                SendKey((byte)Keys.Tab, 0, 2, 0);
                SendKey((byte)Keys.ShiftKey, 0, 2, 0);
            }
        }

        #region QUADATIATextBox 额外属性

        /// <summary>
        /// 标题栏文字
        /// </summary>
        [DefaultValueAttribute("")]
        public string CaptionText
        {
            get
            {
                return _CaptionText;
            }
            set
            {
                _CaptionText = value;
            }
        }
        /// <summary>
        /// 输入内容格式
        /// </summary>
        public InputType InputType
        {
            get
            {
                return t;
            }
            set
            {
                // Assigning the mode already held does nothing, including the initial default
                // value of t.
                if (t != value)
                {
                    t = value;
                    #region 注销之前绑定的输入类
                    // All six are unregistered, not just the previous one, so whichever was
                    // attached is released without being tracked.
                    angleInput1.UnRegist();
                    latInput1.UnRegist();
                    longInput1.UnRegist();
                    numInput1.UnRegist();
                    intInput1.UnRegist();
                    rcInput1.UnRegist();
                    #endregion
                    // Text mode, and any value not listed, registers no validator and leaves plain
                    // TextBox behaviour.
                    switch (value)
                    {
                        case InputType.Angle:
                            angleInput1.Regist(this);
                            break;
                        case InputType.Latitude:
                            latInput1.Regist(this);
                            break;
                        case InputType.Longitude:
                            longInput1.Regist(this);
                            break;
                        case InputType.Numeric:
                            numInput1.Regist(this);
                            break;
                        case InputType.Int:
                            intInput1.Regist(this);
                            break;
                        case InputType.RegistCode:
                            rcInput1.Regist(this);
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// 输入的数据
        /// </summary>
        public double data
        {
            get
            {
                // Angle, latitude and longitude return the validator's Radian, latRadian or
                // longRadian value; registration code has no numeric value and gives 0.0.
                switch (t)
                {
                    case InputType.Angle:
                        return (double)angleInput1.Radian;
                    case InputType.Latitude:
                        return (double)latInput1.latRadian;
                    case InputType.Longitude:
                        return (double)longInput1.longRadian;
                    case InputType.Numeric:
                        return (double)numInput1.Number;
                    case InputType.Int:
                        return intInput1.Number;
                    case InputType.RegistCode:
                        return 0.0;//ONLY string
                    default:
                    case InputType.Text:
                        break;
                }
                // For Text mode a number is read back when the text holds one, with or without a
                // decimal point: "12.5" gives 12.5 and "12" gives 12.
                string pattern = @"[-+]?\d*\.?\d+";
                Match m = Regex.Match(this.Text, pattern);
                // Groups[0] is the whole match, so this only tests whether a number appears
                // anywhere in Text; the parse then reads the full Text, not just the matched part.
                // Text with no digits gives 0.0.
                if (m.Groups[0].Success)
                    return double.Parse(Text);
                else
                    return 0.0;
            }
            set
            {
                // Each numeric mode writes into its validator's value property rather than into
                // the text directly.
                switch (t)
                {
                    case InputType.Angle:
                        {
                            angleInput1.Radian = (double)value; 
                            break;
                        }
                    case InputType.Latitude:
                        {
                            latInput1.latRadian = (double)value;
                            break;
                        }
                    case InputType.Longitude:
                        {
                            longInput1.longRadian = (double)value;
                            break;
                        }
                    case InputType.Numeric:
                        {
                            numInput1.Number = (double)value;
                            break;
                        }
                    case InputType.Int:
                        {
                            // The cast truncates toward zero, so 3.7 stores 3 and -3.7 stores -3.
                            intInput1.Number = (int)value;
                            break;
                        }
                    case InputType.RegistCode:
                        break;
                    case InputType.Text:
                    default:
                        // Goes through this class's Text setter, which in Text mode lands in
                        // base.Text.
                        this.Text = value.ToString();
                        break;
                }
                // Requests a repaint once the value has been stored.
                Invalidate();
            }
        }
        /// <summary>
        /// 输入内容
        /// </summary>
        public new string Text
        {
            get
            {
                // Always returns the raw box text, whatever the mode.
                return base.Text;
            }
            set
            {
                // In the numeric modes the string goes to the validator's strText, which decides
                // what reaches the box; RegistCode and Text fall to default and set base.Text
                // directly.
                switch (t)
                {
                    case InputType.Angle:
                        angleInput1.strText = value;
                        break;
                    case InputType.Latitude:
                        latInput1.strText = value;
                        break;
                    case InputType.Longitude:
                        longInput1.strText = value;
                        break;
                    case InputType.Numeric:
                        numInput1.strText = value;
                        break;
                    case InputType.Int:
                        intInput1.strText = value;
                        break;
                    default:
                        base.Text = value;
                        break;
                }
            }
        }
        /// <summary>
        /// 表示是否正负
        /// </summary>
        public bool Sign
        {
            get
            {
                // Only Int mode has a settable sign flag; Angle, Latitude, Longitude, Numeric and
                // Text report true, and RegistCode reports false.
                switch (t)
                {
                    case InputType.Text:
                        return true;
                    case InputType.Angle:
                    case InputType.Latitude:
                    case InputType.Longitude:
                    case InputType.Numeric:
                        return true;
                    case InputType.Int:
                        return intInput1.sign;
                    case InputType.RegistCode:
                        return false;
                }
                return true;
            }
            set
            {
                // Outside Int mode the assignment is ignored.
                switch (t)
                {
                    case InputType.Int:
                        intInput1.sign = value;
                        break;

                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// 表示可输出的最大值
        /// </summary>
        public double Max
        {
            get
            {
                switch (t)
                {
                    case InputType.Text:
                        return 0;
                    case InputType.Angle:
                    case InputType.Latitude:
                    case InputType.Longitude:
                    case InputType.Numeric:
                    case InputType.Int:
                        // All numeric modes report the Int validator's maximum, where the setter
                        // stores it, as Min does.
                        return intInput1.maxvalue;
                    case InputType.RegistCode:
                        break;
                }
                return 0;
            }
            set
            {
                // Text and RegistCode ignore the assignment. Because every numeric mode stores the
                // limit in intInput1, a limit set in Numeric mode stays there after switching to
                // Int or back.
                switch (t)
                {
                    case InputType.Text:
                        break;
                    case InputType.Angle:
                    case InputType.Latitude:
                    case InputType.Longitude:
                    case InputType.Numeric:
                    case InputType.Int:
                        // The cast truncates, so Max = 99.9 stores 99.
                        intInput1.maxvalue = (int)value;
                        break;
                    case InputType.RegistCode:
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// 表示可输出的最小值
        /// </summary>
        public double Min
        {
            get
            {
                switch (t)
                {
                    case InputType.Text:
                        return 0;
                    case InputType.Angle:
                    case InputType.Latitude:
                    case InputType.Longitude:
                    case InputType.Numeric:
                    case InputType.Int:
                        // Read from the same store as Max; Text and RegistCode give 0.
                        return intInput1.minvalue;
                    case InputType.RegistCode:
                        break;
                }
                return 0;
            }
            set
            {
                switch (t)
                {
                    case InputType.Text:
                        break;
                    case InputType.Angle:
                    case InputType.Latitude:
                    case InputType.Longitude:
                    case InputType.Numeric:
                    case InputType.Int:
                        // The cast truncates toward zero, so -0.5 stores 0 and -2.9 stores -2.
                        intInput1.minvalue = (int)value;
                        break;
                    case InputType.RegistCode:
                        break;
                }
            }
        }
        #endregion
        /// <summary>
        /// 获得光标事件中，选择所有
        /// </summary>
        /// <param name="e"></param>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // Selecting everything on focus lets the next keystroke replace the whole content.
            this.SelectAll();
        }
        /// <summary>
        /// 鼠标点击事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Assigning Text to itself sends the current content back through the setter above, so
            // in numeric modes the active validator's strText receives it again before base mouse
            // handling runs.
            Text = Text;
            base.OnMouseUp(e);
        }
    }
}
