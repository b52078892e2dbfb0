/*
 * Edits the GPRS server settings (address, port, user ID, password), keeps them as one
 * comma-separated line in a file, brings up the GPRS modem and dial-up link in a background thread
 * on Windows CE, and logs in to the server over TCP when Connect is pressed. The constructor reads
 * a registry flag and the stored settings. OnLoad starts BackgroundCheck, which reports progress
 * to the UI thread by posting strings through BeginInvoke. OnReturnClick then runs ValidateInput,
 * SaveConfig, ConnectServer, RequestOnline and Login in order on the UI thread. On success it
 * leaves the public socket open and ends the dialog with OK.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using System.Linq;

using QUADATIA.CommunicationLibrary.Properties;
using System.ComponentModel;
using System.Drawing;
using QUADATIA.StaticMethod;



namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// GPRS服务设置界面
    /// </summary>
    public class FrmGPRSSet : Form
    {
        /// <summary>
        /// Form this dialog stands in for: its bounds are copied on load, it is hidden on first
        /// activation and shown again on closing at this form's location; when null, all of that is
        /// skipped.
        /// </summary>
        public Form parentForm;

        /// <summary>
        /// One-string callback used with BeginInvoke so the background thread can hand status to UI
        /// methods, which compare the string with the success label to choose their branch.
        /// </summary>
        private delegate void StatusHandler(string str);

        #region Construction

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pForm">父控件</param>
        /// <param name="deviceString">GPS主机类型</param>
        public FrmGPRSSet(Form pForm, string deviceString)
        {
            // Start the settings as empty strings; LoadConfig at the end of the constructor
            // replaces them from the file or from defaults.
            IPString = string.Empty;
            PortString = string.Empty;
            UserIDString = string.Empty;
            PassWordString = string.Empty;
            configPath = string.Empty;
            // Controls must exist before LoadConfig, because its UpDateData writes into the text
            // boxes.
            InitializeComponent();
            //设置快捷键事件（控件建好之后，才能挂到每个子控件上）
            CHotKey HotKey2 = new CHotKey(this, true);
            //绑定事件
            HotKey2.HotKeyMap.Add(Keys.Return, new EventHandler(OnReturnClick));
            // Enter and Escape run the same handlers as the Connect and Cancel buttons.
            HotKey2.HotKeyMap.Add(Keys.Escape, new EventHandler(OnEscapeClick));
            parentForm = pForm;
            // The registry read is best effort: a missing key or any exception leaves
            // closeGprsPower false.
            try
            {
                //读取关闭GPRS电源的配置
                var k = Registry.LocalMachine.OpenSubKey(Resources.GPRSOtherConfPath, true);
                if (k != null)
                {
                    // The flag is set only when the stored value's text equals CloseRegValue. It
                    // picks the longer power-up wait in BackgroundCheck (6 × 3 s instead of 4 × 2
                    // s).
                    closeGprsPower = k.GetValue(Resources.CloseRegKey, "").ToString() == Resources.CloseRegValue;
                }
            }
            catch { }

            // The greedy pattern keeps everything before the last backslash of the assembly's
            // CodeBase, its folder: for a CodeBase of \A\B\lib.dll it yields \A\B. A
            // resource-defined text replacement is then applied to that folder.
            string path = Regex.Match(Assembly.GetExecutingAssembly().GetName().CodeBase, @"^.+(?=(\\))").Groups[0].Value.Replace(Resources.CodeBaseOldText, Resources.CodeBaseNewText);
            // Where the CodeBase does not match (Mono's file:/// form), there is no folder (null,
            // which the walk below leaves as it is), so the file name alone keeps the
            // configuration in the working folder.
            if (path.Length == 0)
                path = null;
            // Climbs until the path is one level below its root: \A\B becomes \A, whose directory
            // name equals the root \, so the loop stops. A null path has a null root and directory
            // name, so the loop does not run.
            while (Path.GetPathRoot(path) != Path.GetDirectoryName(path))
            {
                path = Path.GetDirectoryName(path);
            }
            // The file name is appended directly, with no separator added.
            configPath = path + Resources.GPRSConfigFileName;
            LoadConfig();
        }

        #endregion

        #region MyProerty
        /// <summary>
        /// 窗口是否已激活过
        /// </summary>
        private bool hasActivated;
        /// <summary>
        /// IP字符串
        /// </summary>
        public string IPString;
        /// <summary>
        /// 端口
        /// </summary>
        public string PortString;
        /// <summary>
        /// 用户名
        /// </summary>
        public string UserIDString;
        /// <summary>
        /// 密码
        /// </summary>
        public string PassWordString;
        /// <summary>
        /// UI刷新委托
        /// </summary>
        StatusHandler updateStatus;

        /// <summary>
        /// 拨号连接是否成功
        /// </summary>
        bool isConnected;

        /// <summary>
        /// 后台检测使用线程
        /// </summary>
        private Thread backThread;

        /// <summary>
        /// Tcp用到的Socket
        /// </summary>
        public Socket socket;

        /// <summary>
        /// 需要连接的TCP终结点
        /// </summary>
        public EndPoint endPoint;

        /// <summary>
        /// GPRS通讯设置文件路径
        /// </summary>
        private string configPath;

        /// <summary>
        /// GPRS电源状态
        /// </summary>
        private bool closeGprsPower;

        #endregion

        #region MyMethod

        /// <summary>
        /// 重载 窗口加载事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // Without a parent form the designer layout is kept and no background thread starts.
            if (parentForm != null)
            {
                // On Windows CE the form goes borderless. The modem steps are skipped when
                // isConnected is set or RasManager already reports a connection; otherwise
                // BackgroundCheck runs.
                if (Environment.OSVersion.Platform == PlatformID.WinCE)
                {
                    FormBorderStyle = FormBorderStyle.None;
                    ControlBox = false;
                    if (isConnected || CheckNetStatus())
                    {
                        UpdatePowerState(Resources.GPRS_label_PowerOff);
                        UpdateConnectState(Resources.GPRS_label_PowerOff);
                    }
                    else
                    {
                        // The thread is stopped by UpdateConnectState's success branch or by
                        // Cancel, both through Abort and Join.
                        backThread = new Thread(new ThreadStart(BackgroundCheck));
                        backThread.Start();
                    }
                }
                else
                {
                    // Off Windows CE no modem work happens: both states show ready at once and the
                    // normal window frame is restored. Visible is saved, cleared while the border
                    // and box settings change, and then restored.
                    UpdatePowerState(Resources.GPRS_label_PowerOff);
                    UpdateConnectState(Resources.GPRS_label_PowerOff);
                    bool visible = Visible;
                    Visible = false;
                    FormBorderStyle = FormBorderStyle.FixedSingle;
                    ControlBox = true;
                    MaximizeBox = false;    //最大化按钮
                    MinimizeBox = true;     //最小化按钮
                    Visible = visible;
                }
                // Copying the parent's location and size makes this form cover exactly the area of
                // the parent it hides.
                Location = parentForm.Location;
                Size = parentForm.Size;
            }
            base.OnLoad(e);
        }

        private bool CheckNetStatus()
        {
            var returnb = RasManager.Instance.CheckNetStatus();
            return returnb;
        }

        /// <summary>
        /// 重载 窗口激活事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnActivated(EventArgs e)
        {
            // Only the first activation hides the parent; later activations leave it alone.
            if (!hasActivated)
            {
                hasActivated = true;
                if (parentForm != null)
                {
                    parentForm.Hide();
                }
            }
            base.OnActivated(e);
        }

        /// <summary>
        /// 重载 窗口关闭事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(CancelEventArgs e)
        {
            // The parent reappears where this form was; its size is not copied back.
            if (parentForm != null)
            {
                parentForm.Location = Location;
                parentForm.Show();
            }
            base.OnClosing(e);
        }

        /// <summary>
        /// 加载配置文件
        /// </summary>
        public void LoadConfig()
        {
            LoadConfig(configPath);
        }

        /// <summary>
        /// 加载配置文件
        /// </summary>
        /// <param name="path">配置文件路径</param>
        public void LoadConfig(string path)
        {
            // The file's first line must be address,port,user,password. For example, x,9000,u1,pw
            // fills the four fields, and any fields after the fourth are ignored. A comma inside a
            // value would shift the fields.
            StreamReader sr = null;
            string[] arr;
            try
            {
                if (File.Exists(path))
                {
                    sr = File.OpenText(path);
                    arr = sr.ReadLine().Split(',');
                    IPString = arr[0];
                    PortString = arr[1];
                    UserIDString = arr[2];
                    PassWordString = arr[3];
                    sr.Close();
                }
                else
                {
                    // No file yet: fall back to the resource defaults.
                    IPString = Resources.DefaultIP;
                    PortString = Resources.DefaultPort;
                    UserIDString = Resources.DefaultUserID;
                    PassWordString = Resources.DefaultPassWord;
                }
            }
            catch
            {
                IPString = Resources.DefaultIP;
                PortString = Resources.DefaultPort;
                UserIDString = Resources.DefaultUserID;
                PassWordString = Resources.DefaultPassWord;
                if (sr != null)
                {
                    sr.Close();
                }
            }
            // Both paths end by pushing the fields into the text boxes.
            UpDateData();
        }

        /// <summary>
        /// 保存配置文件
        /// </summary>
        public void SaveConfig()
        {
            SaveConfig(configPath);
        }

        /// <summary>
        /// 保存配置文件
        /// </summary>
        /// <param name="path">配置文件路径</param>
        public void SaveConfig(string path)
        {
            // Overwrites the file with a single line, in the layout LoadConfig reads. Exceptions
            // are not caught here and reach the caller.
            StreamWriter sw;
            sw = File.CreateText(path);
            sw.WriteLine(IPString + ',' + PortString + ',' + UserIDString + ',' + PassWordString);
            sw.Close();
        }

        /// <summary>
        /// 后台开启GPRS电源、检测SIM卡并拨号，显示GPRS连接状态
        /// </summary>
        private void BackgroundCheck()
        {
            // updateStatus is reassigned between steps so each BeginInvoke targets the right UI
            // method. BeginInvoke takes the delegate's value at the moment of the call, so a later
            // reassignment does not redirect calls that are already queued.
            updateStatus = new StatusHandler(UpdatePowerState);
            // Off Windows CE, power is shown as ready and the Connect button is enabled after 2 s,
            // without touching the modem.
            if (Environment.OSVersion.Platform != PlatformID.WinCE)
            {
                BeginInvoke(updateStatus, Resources.GPRS_label_PowerOff);
                updateStatus = new StatusHandler(EnableConnectButton);
                Thread.Sleep(2000);
                BeginInvoke(updateStatus, Resources.GPRS_label_PowerOff);
                return;
            }
            // When power-up fails, the failure branch of UpdatePowerState runs because the string
            // is not the success label.
            if (!OpenGprsPower())
            {
                BeginInvoke(updateStatus, Resources.GPRS_label_Disconnect);
                return;
            }
            BeginInvoke(updateStatus, Resources.GPRS_label_PowerOff);
            // Each StepProgress adds 20 to the bar, which UpdatePowerState has just set to 20.
            // Four steps give 40, 60, 80, then 100 wrapped to 0. Six steps continue to 20 and 40.
            updateStatus = new StatusHandler(StepProgress);
            if (closeGprsPower)
            {
                for (int i = 0; i < 6; i++)
                {
                    Thread.Sleep(3000);
                    BeginInvoke(updateStatus, "");
                }
            }
            else
            {
                for (int i = 0; i < 4; i++)
                {
                    Thread.Sleep(2000);
                    BeginInvoke(updateStatus, "");
                }
            }
            // With no SIM card, the network state shows failure and the thread ends.
            if (!CheckSimCard())
            {
                updateStatus = new StatusHandler(UpdateConnectState);
                BeginInvoke(updateStatus, Resources.GPRS_label_Disconnect);
                return;
            }
            // DialUp's own catch posts the failure state; a non-1 result without an exception ends
            // the thread with no further update.
            if (DialUp() != 1)
            {
                return;
            }
            // After dialing, four more 2 s steps pass before the success state. That state enables
            // Connect and also aborts and joins this thread.
            for (int i = 0; i < 4; i++)
            {
                Thread.Sleep(2000);
                BeginInvoke(updateStatus, "");
            }
            updateStatus = new StatusHandler(UpdateConnectState);
            BeginInvoke(updateStatus, Resources.GPRS_label_PowerOff);
        }

        /// <summary>
        /// 通过串口查询SIM卡是否插入
        /// </summary>
        /// <returns>未检测到卡时返回false</returns>
        private bool CheckSimCard()
        {
            // Queries the SIM state with an AT command on a serial port chosen by ZCore's series
            // type: COM7 for A8 and QSeries, COM5 otherwise. The port runs at 19200 baud with RTS
            // on and CRLF line endings.
            try
            {
                SerialPort serialPort = new SerialPort();
                if (ZCore.Instance.QSeriesType == ZCore.QType.A8 || ZCore.Instance.QSeriesType == ZCore.QType.QSeries)
                {
                    serialPort.PortName = "COM7";
                }
                else
                {
                    serialPort.PortName = "COM5";
                }
                serialPort.BaudRate = 19200;
                serialPort.RtsEnable = true;
                serialPort.NewLine = ("\r\n");
                serialPort.Open();
                // A port that did not open is treated as a card present.
                if (!serialPort.IsOpen)
                {
                    return true;
                }
                string temp = string.Empty;
                int startTime = System.Environment.TickCount;
                int retry = 0;
                //查询卡
                serialPort.WriteLine("AT+CSMINS?");
                Thread.Sleep(200);
                while (true)
                {
                    // Replies are accumulated in temp, so a marker split across two reads is still
                    // found.
                    if (serialPort.BytesToRead > 0)
                    {
                        temp += serialPort.ReadExisting();
                        if (temp.IndexOf("CSMINS: 0,1") >= 0)
                        {
                            if (serialPort.IsOpen)
                            {
                                serialPort.Close();
                                serialPort.Dispose();
                            }
                            return true;
                        }
                        if (temp.IndexOf("CSMINS: 0,0") >= 0)
                        {
                            if (serialPort.IsOpen)
                            {
                                serialPort.Close();
                                serialPort.Dispose();
                            }
                            //没有读到卡
                            return false;
                        }
                    }
                    // After 2500 ms with neither reply, the first timeout closes the port and
                    // returns true, so the card is assumed present.
                    if (System.Environment.TickCount - startTime > 2500)
                    {
                        if (retry <= 0)
                        {
                            retry++;
                            if (serialPort.IsOpen)
                            {
                                serialPort.Close();
                                serialPort.Dispose();
                            }
                            return true;
                        }
                        serialPort.WriteLine("AT+CSMINS?");
                        Thread.Sleep(200);
                    }
                }
            }
            catch
            {
                // Any serial error also counts as a card present, so a probe failure does not stop
                // dialing.
                return true;
            }
        }

        /// <summary>
        /// 打开GPRS开机
        /// </summary>
        /// <returns></returns>
        public bool OpenGprsPower()
        {
            // Powers the modem only when ZCore reports it off; any exception returns false.
            try
            {
                if (!ZCore.GetGPRSPowerState())
                {
                    ZCore.OpenGprs();
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 拨号连接
        /// </summary>
        /// <returns>拨号结果</returns>
        private byte DialUp()
        {
            // BackgroundCheck treats a result of 1 as a successful dial. An exception posts the
            // failure state and returns 0.
            try
            {
                return RasManager.Instance.DialUp(Resources.DialEntryName, string.Empty, string.Empty);
            }
            catch
            {
                StatusHandler handler = new StatusHandler(UpdateConnectState);
                BeginInvoke(handler, Resources.GPRS_label_Disconnect);
                return 0;
            }
        }

        /// <summary>
        /// 连接到服务器
        /// </summary>
        /// <returns></returns>
        private bool ConnectServer()
        {
            // An address that starts with DomainMark (compared in upper case) is resolved by DNS
            // and its first address is used; any other address is parsed as a literal IP. A bad
            // port or literal makes Parse throw, and the outer catch returns false.
            try
            {
                IPAddress ip;
                if (IPString.ToUpper().StartsWith(Resources.DomainMark))
                {
                    IPHostEntry hostEntry = Dns.GetHostEntry(IPString);
                    if (hostEntry.AddressList.Length > 0)
                    {
                        ip = hostEntry.AddressList[0];
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    ip = IPAddress.Parse(IPString);
                }
                endPoint = new IPEndPoint(ip, int.Parse(PortString));
                //AddressFamily：指定Socket类实例可以使用的寻址方案
                //SocketType：使用给定的地址族、Socket类型和通讯协议初始化Socket类的新实例
                //ProtocolType：指定Socket使用的传输协议。ProtocolType.Tcp = 连接传输socket
                socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                //连接到指定的端点
                try
                {
                    socket.Connect(endPoint);
                    // After a successful Connect, the method waits one second before returning
                    // true.
                    Thread.Sleep(1000);
                    return true;
                }
                catch (SocketException)
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 发送上线请求
        /// </summary>
        /// <param name="userID">用户名</param>
        /// <returns></returns>
        private bool RequestOnline(string userID)
        {
            // Sends the online request: a 41-byte zeroed payload with the user ID bytes at offset
            // 27, cut to 9 bytes (an 11-byte ID keeps its first 9). ConstructCommand builds the
            // frame that is sent.
            try
            {
                byte[] buffer2 = new byte[41];
                buffer2[25] = 0;
                byte[] by = Encoding.Default.GetBytes(userID);
                Array.Copy(by, 0, buffer2, 27, (by.Length > 9) ? 9 : by.Length);
                var buffer3 = ProtocolQuadatiaGps.ConstructCommand(Resources.GPRS_CmdRequestOnline, buffer2);
                socket.Send(buffer3);

                int startTime = Environment.TickCount;
                List<byte> buffer = new List<byte>(64);
                // Polls the socket for up to 10000 ms, adding every received chunk to one buffer
                // and rescanning it from the start.
                while (Environment.TickCount - startTime <= 10000)
                {
                    int available = socket.Available;
                    if (available <= 0)
                    {
                        continue;
                    }
                    byte[] buffer5 = new byte[available];
                    socket.Receive(buffer5);
                    buffer.AddRange(buffer5);

                    // The scan needs 7 bytes from the candidate start so that offset +6 exists:
                    // with 10 buffered bytes it tries starts 0 to 3. A $$NR reply with 0 at offset
                    // 6 means accepted.
                    for (int num = 0; buffer.Count - num >= 7; num++)
                    {
                        if (buffer[num] == '$' && buffer[num + 1] == '$' && buffer[num + 2] == 'N' && buffer[num + 3] == 'R')
                        {
                            return buffer[num + 6] == 0;
                        }
                    }
                }
                return false;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>
        /// 发送登录数据
        /// </summary>
        /// <param name="msg">用户名</param>
        /// <param name="passWord">密码</param>
        /// <param name="error">1:成功 0:用户名或密码错误 -1:超时 -2:网络异常</param>
        /// <returns></returns>
        private bool Login(string msg, string passWord, ref int error)
        {
            // Reports its outcome through error: 1 accepted, 0 rejected credentials, -1 no reply
            // within 12000 ms, -2 socket error. OnReturnClick shows the timeout text for every
            // nonzero code.
            byte[] msgBufferDes, passWordBufferDes, inBuffer;
            try
            {
                // 42-byte payload: the user ID (up to 9 bytes) at offset 1 and the password's MD5
                // hex text from offset 10. That text is at most 32 characters, so it ends at or
                // before byte 42.
                byte[] buffer2 = new byte[42];
                msgBufferDes = Encoding.Default.GetBytes(msg);
                Array.Copy(msgBufferDes, 0, buffer2, 1, (msgBufferDes.Length > 9) ? 9 : msgBufferDes.Length);
                passWordBufferDes = Encoding.Default.GetBytes(StrToMD5(passWord));
                Array.Copy(passWordBufferDes, 0, buffer2, 10, passWordBufferDes.Length);
                var buffer3 = ProtocolQuadatiaGps.ConstructCommand(Resources.GPRS_CmdLogin, buffer2);
                socket.Send(buffer3);
                int startTime = Environment.TickCount;
                List<byte> recieveBuffer = new List<byte>(0x400);
                while (Environment.TickCount - startTime <= 12000)
                {
                    int recieveBufferSize = socket.Available;
                    if (recieveBufferSize <= 0)
                    {
                        continue;
                    }
                    inBuffer = new byte[recieveBufferSize];
                    socket.Receive(inBuffer);
                    recieveBuffer.AddRange(inBuffer);

                    for (int ii = 0; recieveBuffer.Count - ii >= 7; ii++)
                    {
                        // Same framing scan as RequestOnline, but matching $$NL; a nonzero byte at
                        // offset 6 means the server refused the login.
                        if (recieveBuffer[ii] == '$' && recieveBuffer[ii + 1] == '$' && recieveBuffer[ii + 2] == 'N' && recieveBuffer[ii + 3] == 'L')
                        {
                            if (recieveBuffer[ii + 6] != 0)
                            {
                                error = 0;//登陆失败
                                return false;
                            }
                            error = 1;
                            return true;
                        }
                    }
                }
                error = -1;//超时
                return false;
            }
            catch (SocketException)
            {
                error = -2;
                return false;
            }
        }

        /// <summary>
        /// Discards whatever is buffered on the socket with one Receive; errors, including a socket
        /// that was never created, are ignored.
        /// </summary>
        public void ClearGprsData()
        {
            byte[] buffer;
            int ival = 0;
            try
            {
                ival = socket.Available;
                if (ival > 0)
                {
                    buffer = new byte[ival];
                    socket.Receive(buffer);
                }
            }
            catch { }
        }

        /// <summary>
        /// Uses code page 936 and falls back to Encoding.Default when the platform cannot supply
        /// it. This encoding feeds the password hash, while the user ID bytes use Encoding.Default.
        /// </summary>
        public static Encoding GetEncoding()
        {
            try
            {
                var returnobj = Encoding.GetEncoding(936);
                return returnobj;
            }
            catch { return Encoding.Default; }
        }

        /// <summary>
        /// Hashes with MD5 and writes each byte as unpadded lowercase hex, so the text is 16 to 32
        /// characters long: bytes 0x0A, 0xFF become "aff".
        /// </summary>
        public static string StrToMD5(string str)
        {
            byte[] bt = GetEncoding().GetBytes(str);
            MD5 md5;
            md5 = new MD5CryptoServiceProvider();
            byte[] outByte = md5.ComputeHash(bt);

            string outMD5 = "";
            for (int i = 0; i < outByte.Length; i++)
            {
                outMD5 += outByte[i].ToString("x");
            }

            return outMD5;
        }

        /// <summary>
        /// 检查输入并保存到属性
        /// </summary>
        /// <returns>输入是否有效</returns>
        private bool ValidateInput()
        {
            // All four boxes must be filled. An address without the DomainMark prefix must parse
            // as an IP. The port is not checked here; ConnectServer's int.Parse rejects bad
            // values.
            if (txtIP.Text.Length == 0 || txtPort.Text.Length == 0 || txtUserID.Text.Length == 0 || txtPassWord.Text.Length == 0)
            {
                MessageBox.Show(Resources.Msg_InvalidInput);
                return false;
            }
            if (!txtIP.Text.ToUpper().StartsWith(Resources.DomainMark))
            {
                try
                {
                    IPAddress.Parse(txtIP.Text);
                }
                catch
                {
                    MessageBox.Show(Resources.Msg_InvalidInput);
                    return false;
                }
            }
            // The fields change only after every check has passed.
            IPString = txtIP.Text;
            PortString = txtPort.Text;
            UserIDString = txtUserID.Text;
            PassWordString = txtPassWord.Text;
            return true;
        }

        #endregion

        #region Method
        /// <summary>
        /// 读取数据更新控件
        /// </summary>
        public void UpDateData()
        {
            // Copies fields to boxes, the reverse of the last step of ValidateInput.
            txtIP.Text = IPString;
            txtPort.Text = PortString;
            txtUserID.Text = UserIDString;
            txtPassWord.Text = PassWordString;
        }

        #endregion

        #region 状态刷新
        /// <summary>
        /// 刷新网络连接状态为成功
        /// </summary>
        private void RefreshConnectState()
        {
            // Posts the success label to UpdateConnectState.
            StatusHandler handler = new StatusHandler(UpdateConnectState);
            BeginInvoke(handler, Resources.GPRS_label_PowerOff);
        }

        /// <summary>
        /// 刷新网络连接状态为成功
        /// </summary>
        private void RefreshPowerState()
        {
            // Posts the success label to UpdateConnectState, like RefreshConnectState.
            StatusHandler handler = new StatusHandler(UpdateConnectState);
            BeginInvoke(handler, Resources.GPRS_label_PowerOff);
        }

        /// <summary>
        /// 推进进度条
        /// </summary>
        /// <param name="a"></param>
        private void StepProgress(string a)
        {
            try
            {
                // Adds 20 and wraps to 0 on reaching 100. If Value rejects the number, for example
                // because it is above the bar's Maximum, the catch resets it to 0.
                pbProgress.Value += 20;
                if (pbProgress.Value >= 100)
                {
                    pbProgress.Value = 0;
                }
            }
            catch
            {
                pbProgress.Value = 0;
            }
        }

        /// <summary>
        /// 刷新GPRS电源状态
        /// </summary>
        /// <param name="a">成功标记表示GPRS开启，其他表示开启失败</param>
        private void UpdatePowerState(string a)
        {
            // The GPRS_label_PowerOff string is the success marker here. Image 1 marks success and
            // image 2 failure.
            if (a == Resources.GPRS_label_PowerOff)
            {
                pbProgress.Value = 20;
                picPower.Image = imgState.Images[1];
                lblPowerState.Text = Resources.GPRS_lblOpen_Success;
            }
            else
            {
                picPower.Image = imgState.Images[2];
                lblPowerState.Text = Resources.GPRS_lblOpen_Fail;
            }
        }

        /// <summary>
        /// 刷新网络状态
        /// </summary>
        /// <param name="a">成功标记表示网络就绪，其他表示未检测到卡</param>
        private void UpdateConnectState(string a)
        {
            // Success enables Connect and stops the background thread. Off Windows CE, backThread
            // is null and the resulting exception is swallowed.
            if (a == Resources.GPRS_label_PowerOff)
            {
                btnConnect.Enabled = true;
                picNet.Image = imgState.Images[1];
                lblNetState.Text = Resources.GPRS_lblSetGprs_Intial;
                try
                {
                    backThread.Abort();
                    backThread.Join();
                }
                catch { }
            }
            else
            {
                picNet.Image = imgState.Images[2];
                lblNetState.Text = Resources.GPRS_label_NoCard;
            }
        }

        /// <summary>
        /// Enables Connect only for the success marker; other strings do nothing.
        /// </summary>
        private void EnableConnectButton(string a)
        {
            if (a == Resources.GPRS_label_PowerOff)
            {
                btnConnect.Enabled = true;
            }
        }
        #endregion


        #region Events
        /// <summary>
        /// 单击确定按钮
        /// </summary>
        /// <param name="sender">对象的发送者</param>
        /// <param name="e">事件的发生着</param>
        private void OnReturnClick(object sender, EventArgs e)
        {
            // The whole sequence runs on the UI thread. Application.DoEvents repaints the pending
            // images and labels before the blocking calls. Settings are saved before connecting,
            // so they persist even if the connection fails.
            if (!ValidateInput())
            {
                return;
            }
            SaveConfig();
            picConnect.Image = imgState.Images[0];
            lblConnectState.Text = Resources.GPRS_label_Connect;
            picOnline.Image = imgState.Images[0];
            lblLoginState.Text = Resources.GPRS_lblUserPassword_Normal;
            Application.DoEvents();
            Cursor.Current = Cursors.WaitCursor;

            bool success = false;
            int count = 0;
            // Makes up to four attempts (count 0 to 3) and waits 2 s before the first one only.
            // Failing three times and succeeding on the fourth leaves count at 4.
            while (count <= 3)
            {
                if (count == 0)
                {
                    Thread.Sleep(2000);
                }
                success = ConnectServer();
                count++;
                if (success)
                {
                    break;
                }
            }
            if (!success)
            {
                Cursor.Current = Cursors.Default;
                picConnect.Image = imgState.Images[2];
                lblConnectState.Text = Resources.GPRS_label_FailConnect;
                btnConnect.Text = Resources.GPRS_ButtonConnect;
                btnConnect.Enabled = true;
                return;
            }
            picConnect.Image = imgState.Images[1];
            lblConnectState.Text = Resources.GPRS_label_SuccesConnect;
            Application.DoEvents();

            if (!RequestOnline(UserIDString))
            {
                Cursor.Current = Cursors.Default;
                picOnline.Image = imgState.Images[2];
                lblLoginState.Text = Resources.Msg_GPSNotReady;
                btnConnect.Text = Resources.GPRS_ButtonConnect;
                btnConnect.Enabled = true;
                // A failed online request shuts down and closes the socket, ignoring shutdown
                // errors, so no half-open connection is left behind.
                if (socket.Connected)
                {
                    try
                    {
                        socket.Shutdown(SocketShutdown.Both);
                    }
                    catch
                    {
                    }
                    socket.Close();
                }
                return;
            }

            int error = 0;
            if (!Login(UserIDString, PassWordString, ref error))
            {
                Cursor.Current = Cursors.Default;
                picOnline.Image = imgState.Images[2];
                // A nonzero error covers both timeout (-1) and socket error (-2); 0 means the user
                // ID or password was rejected.
                if (error != 0)
                {
                    lblLoginState.Text = Resources.GPRS_MSG_OutTime;
                }
                else
                {
                    lblLoginState.Text = Resources.GPRS_lblUserPassword_Fail;
                }
                btnConnect.Text = Resources.GPRS_ButtonConnect;
                btnConnect.Enabled = true;
                if (socket.Connected)
                {
                    try
                    {
                        socket.Shutdown(SocketShutdown.Both);
                    }
                    catch
                    {
                    }
                    socket.Close();
                }
                return;
            }
            Cursor.Current = Cursors.Default;
            // On success the socket stays open in the public field. Setting DialogResult closes
            // the form when it was shown modally.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// 单击取消按钮
        /// </summary>
        /// <param name="sender">对象的发送者</param>
        /// <param name="e">事件的发生者</param>
        private void OnEscapeClick(object sender, EventArgs e)
        {
            // Switches GPRS off and stops the background thread. If one of these steps throws, the
            // remaining steps in the try are skipped.
            try
            {
                ZCore.CloseGprs();
                backThread.Abort();
                backThread.Join();
            }
            catch { }
            DialogResult = DialogResult.Cancel;
        }
        /// <summary>
        /// 单击按键显示软键盘
        /// </summary>
        /// <param name="sender">传入对象</param>
        /// <param name="e">触发参数</param>
        private void OnTextBoxGotFocus(object sender, EventArgs e)
        {
            #region 弹出屏幕软键盘相关部分
            // The soft keyboard is shown only when the current device's name is not in the list of
            // devices with hardware keyboards.
            if (!GpsCfg.HpcWithKeyboard.Contains(QuadatiaGps.s_HpcName))
            {
                //弹出屏幕软键盘
                Win32Wrap.ShowSystemIM(true);
            }
            #endregion
        }

        /// <summary>
        /// 关闭屏幕软键盘
        /// </summary>
        /// <param name="sender">传入对象</param>
        /// <param name="e">触发参数</param>
        private void OnTextBoxLostFocus(object sender, EventArgs e)
        {
            #region 收起屏幕软键盘相关部分
            if (!GpsCfg.HpcWithKeyboard.Contains(QuadatiaGps.s_HpcName))
            {
                //收起屏幕软键盘
                Win32Wrap.ShowSystemIM(false);
            }
            #endregion
        }

        /// <summary>
        /// 改变编辑状态
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">事件</param>
        private void OnEditCheckChanged(object sender, EventArgs e)
        {
            // The checkbox gates editing of the address and port; the user ID and password stay
            // editable.
            txtPort.Enabled = txtIP.Enabled = chkEdit.Checked;
        }

        /// <summary>
        /// 重载关闭事件
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container when it exists, then the base form.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion


        #region Windows Form Designer generated code

        /// <summary>
        /// Designer container; InitializeComponent does not create it, so it stays null and Dispose
        /// skips it.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FrmGPRSSet));
            this.lblIP = new System.Windows.Forms.Label();
            this.txtIP = new System.Windows.Forms.TextBox();
            this.btnConnect = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblServer = new System.Windows.Forms.Label();
            this.lblPort = new System.Windows.Forms.Label();
            this.txtPort = new System.Windows.Forms.TextBox();
            this.lblUserID = new System.Windows.Forms.Label();
            this.txtUserID = new System.Windows.Forms.TextBox();
            this.lblPassWord = new System.Windows.Forms.Label();
            this.txtPassWord = new System.Windows.Forms.TextBox();
            this.pnlState = new System.Windows.Forms.Panel();
            this.pbProgress = new System.Windows.Forms.ProgressBar();
            this.picOnline = new System.Windows.Forms.PictureBox();
            this.lblConnectState = new System.Windows.Forms.Label();
            this.lblNetState = new System.Windows.Forms.Label();
            this.picConnect = new System.Windows.Forms.PictureBox();
            this.picNet = new System.Windows.Forms.PictureBox();
            this.picPower = new System.Windows.Forms.PictureBox();
            this.lblPowerState = new System.Windows.Forms.Label();
            this.lblLoginState = new System.Windows.Forms.Label();
            this.imgState = new System.Windows.Forms.ImageList();
            this.chkEdit = new System.Windows.Forms.CheckBox();
            this.pnlState.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblIP
            // 
            resources.ApplyResources(this.lblIP, "zLPpFyRICP");
            this.lblIP.Name = "zLPpFyRICP";
            // 
            // txtIP
            // 
            resources.ApplyResources(this.txtIP, "k5vpKWZruA");
            this.txtIP.Name = "k5vpKWZruA";
            this.txtIP.GotFocus += new System.EventHandler(this.OnTextBoxGotFocus);
            this.txtIP.LostFocus += new System.EventHandler(this.OnTextBoxLostFocus);
            // 
            // btnConnect
            // 
            resources.ApplyResources(this.btnConnect, "QsypbgNrAm");
            this.btnConnect.Name = "QsypbgNrAm";
            this.btnConnect.Click += new System.EventHandler(this.OnReturnClick);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "wVwp8VNZWB");
            this.btnCancel.Name = "wVwp8VNZWB";
            this.btnCancel.Click += new System.EventHandler(this.OnEscapeClick);
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, "jlupp1EVBE");
            this.lblTitle.ForeColor = System.Drawing.Color.Black;
            this.lblTitle.Name = "jlupp1EVBE";
            // 
            // lblServer
            // 
            resources.ApplyResources(this.lblServer, "sOhphkOftN");
            this.lblServer.Name = "sOhphkOftN";
            // 
            // lblPort
            // 
            resources.ApplyResources(this.lblPort, "lMYp2fLgFG");
            this.lblPort.Name = "lMYp2fLgFG";
            // 
            // txtPort
            // 
            resources.ApplyResources(this.txtPort, "nXkpZuw90T");
            this.txtPort.Name = "nXkpZuw90T";
            this.txtPort.GotFocus += new System.EventHandler(this.OnTextBoxGotFocus);
            this.txtPort.LostFocus += new System.EventHandler(this.OnTextBoxLostFocus);
            // 
            // lblUserID
            // 
            resources.ApplyResources(this.lblUserID, "YokpeXvo0A");
            this.lblUserID.Name = "YokpeXvo0A";
            // 
            // txtUserID
            // 
            resources.ApplyResources(this.txtUserID, "LCRpyCJRVC");
            this.txtUserID.Name = "LCRpyCJRVC";
            this.txtUserID.GotFocus += new System.EventHandler(this.OnTextBoxGotFocus);
            this.txtUserID.LostFocus += new System.EventHandler(this.OnTextBoxLostFocus);
            // 
            // lblPassWord
            // 
            resources.ApplyResources(this.lblPassWord, "yRLp1J6i6d");
            this.lblPassWord.Name = "yRLp1J6i6d";
            // 
            // txtPassWord
            // 
            resources.ApplyResources(this.txtPassWord, "KKqpcKNnDX");
            this.txtPassWord.Name = "KKqpcKNnDX";
            this.txtPassWord.GotFocus += new System.EventHandler(this.OnTextBoxGotFocus);
            this.txtPassWord.LostFocus += new System.EventHandler(this.OnTextBoxLostFocus);
            // 
            // pnlState
            // 
            this.pnlState.Controls.Add(this.pbProgress);
            this.pnlState.Controls.Add(this.picOnline);
            this.pnlState.Controls.Add(this.lblConnectState);
            this.pnlState.Controls.Add(this.lblNetState);
            this.pnlState.Controls.Add(this.picConnect);
            this.pnlState.Controls.Add(this.picNet);
            this.pnlState.Controls.Add(this.picPower);
            this.pnlState.Controls.Add(this.lblPowerState);
            this.pnlState.Controls.Add(this.lblLoginState);
            resources.ApplyResources(this.pnlState, "tYWpIXxD25");
            this.pnlState.Name = "tYWpIXxD25";
            // 
            // pbProgress
            // 
            resources.ApplyResources(this.pbProgress, "DtgpTNK5fm");
            this.pbProgress.Name = "DtgpTNK5fm";
            // 
            // picOnline
            // 
            resources.ApplyResources(this.picOnline, "fcnpx53aYe");
            this.picOnline.Name = "fcnpx53aYe";
            // 
            // lblConnectState
            // 
            resources.ApplyResources(this.lblConnectState, "eKmpV744XY");
            this.lblConnectState.Name = "eKmpV744XY";
            // 
            // lblNetState
            // 
            resources.ApplyResources(this.lblNetState, "kK5pO8RRl5");
            this.lblNetState.Name = "kK5pO8RRl5";
            // 
            // picConnect
            // 
            resources.ApplyResources(this.picConnect, "LjgpLnueAV");
            this.picConnect.Name = "LjgpLnueAV";
            // 
            // picNet
            // 
            resources.ApplyResources(this.picNet, "JwqpoNCp7k");
            this.picNet.Name = "JwqpoNCp7k";
            // 
            // picPower
            // 
            resources.ApplyResources(this.picPower, "rLMp5EfQ5u");
            this.picPower.Name = "rLMp5EfQ5u";
            // 
            // lblPowerState
            // 
            resources.ApplyResources(this.lblPowerState, "psYpMd7Sff");
            this.lblPowerState.Name = "psYpMd7Sff";
            // 
            // lblLoginState
            // 
            resources.ApplyResources(this.lblLoginState, "vlYpv84DZU");
            this.lblLoginState.Name = "vlYpv84DZU";
            // 
            // imgState
            // 
            resources.ApplyResources(this.imgState, "imgState");
            this.imgState.Images.Clear();
            this.imgState.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
            this.imgState.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
            this.imgState.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));
            // 
            // chkEdit
            // 
            resources.ApplyResources(this.chkEdit, "IxFpJVNcBd");
            this.chkEdit.Name = "IxFpJVNcBd";
            this.chkEdit.CheckStateChanged += new System.EventHandler(this.OnEditCheckChanged);
            // 
            // FrmGPRSSet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.pnlState);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnConnect);
            this.Controls.Add(this.txtPassWord);
            this.Controls.Add(this.txtPort);
            this.Controls.Add(this.lblPassWord);
            this.Controls.Add(this.lblPort);
            this.Controls.Add(this.txtUserID);
            this.Controls.Add(this.lblUserID);
            this.Controls.Add(this.txtIP);
            this.Controls.Add(this.lblIP);
            this.Controls.Add(this.lblServer);
            this.Controls.Add(this.chkEdit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmGPRSSet";
            this.pnlState.ResumeLayout(false);
            this.ResumeLayout(false);

        }


        private System.Windows.Forms.Label lblIP;

        private System.Windows.Forms.TextBox txtIP;

        private System.Windows.Forms.Button btnConnect;

        private System.Windows.Forms.Button btnCancel;

        private System.Windows.Forms.Label lblTitle;

        private System.Windows.Forms.Label lblServer;

        private System.Windows.Forms.Label lblPort;

        private System.Windows.Forms.TextBox txtPort;

        private System.Windows.Forms.Label lblUserID;

        private System.Windows.Forms.TextBox txtUserID;

        private System.Windows.Forms.Label lblPassWord;

        private System.Windows.Forms.TextBox txtPassWord;

        private System.Windows.Forms.Panel pnlState;

        private System.Windows.Forms.Label lblLoginState;

        private System.Windows.Forms.PictureBox picOnline;

        private System.Windows.Forms.Label lblConnectState;

        private System.Windows.Forms.Label lblNetState;

        private System.Windows.Forms.PictureBox picConnect;
        private System.Windows.Forms.PictureBox picNet;

        private System.Windows.Forms.PictureBox picPower;

        private System.Windows.Forms.Label lblPowerState;

        /// <summary>
        /// Advanced in steps of 20 by StepProgress and set to 20 when power is reported ready.
        /// </summary>
        private System.Windows.Forms.ProgressBar pbProgress;

        /// <summary>
        /// Holds three status images in use: 0 pending, 1 success, 2 failure.
        /// </summary>
        public System.Windows.Forms.ImageList imgState;

        /// <summary>
        /// Its CheckStateChanged handler enables or disables the address and port boxes.
        /// </summary>
        private System.Windows.Forms.CheckBox chkEdit;
        #endregion
    }
}
