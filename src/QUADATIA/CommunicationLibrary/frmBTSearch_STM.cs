/*
 * Runs a borderless dialog that finds nearby Bluetooth devices through text commands sent over an
 * ICommunication link, names them, keeps a history list, and connects or binds to the one the user
 * picks. The constructor works out the configuration path, subscribes to DataReceived, loads the
 * saved history into the list box and asks the device for its version. Button clicks set _status
 * and write a command. comm_DataReceived then gathers the replies in searchReceiveString and moves
 * through Search, FindNew and Connect until it returns to Idle or closes the form. Because replies
 * can be handled off the UI thread, control changes go through Invoke. Closing unsubscribes and
 * writes the history back to the configuration file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using QUADATIA.CommunicationLibrary;
using System.IO;

namespace QUADATIA.CommunicationLibrary
{
    public partial class frmBTSearch_STM : Form
    {

        /// <summary>
        /// Phase of the command exchange, which comm_DataReceived switches on. In Idle the handler
        /// returns before reading anything, so incoming text stays unread on the link for other
        /// readers such as SendCommand.
        /// </summary>
        enum DeviceStatus
        {
            Idle = 0,
            Search = 1,
            FindNew = 2,
            Connect = 3
        }

        /// <summary>
        /// Command texts, reply markers and regex patterns for the exchange, used as they stand.
        /// VersionGroupName is the named group read both from the version reply and from the
        /// configuration header match.
        /// </summary>
        const string CodeBasePattern = "CODEBASE_PATTERN";
        const string CodeBaseOldText = "CODEBASE_OLD_TEXT";
        const string CodeBaseNewText = "CODEBASE_NEW_TEXT";
        const string ConfigFileName = "CONFIG_FILE_NAME";
        const string ConfigHeader = "CONFIG_HEADER";
        const string ConfigHeaderPattern = "CONFIG_HEADER_PATTERN";
        const string VersionCommand = "VERSION_COMMAND";
        const string VersionAckPattern = "VERSION_ACK_PATTERN";
        const string VersionGroupName = "VERSION";
        const string SearchCommand = "SEARCH_COMMAND";
        const string ResponseEnd = "RESPONSE_END";
        const string ResponseError = "RESPONSE_ERROR";
        const string AddressPattern = "ADDRESS_PATTERN";
        const string NameQueryCommand = "NAME_QUERY_COMMAND";
        const string OldNameQueryCommand = "OLD_NAME_QUERY_COMMAND";
        const string NamePattern = "NAME_PATTERN";
        const string OldNamePattern = "OLD_NAME_PATTERN";
        const string UnknownDeviceName = "UNKNOWN_DEVICE_NAME";
        const string ConnectCommand = "CONNECT_COMMAND";
        const string ConnectedText = "CONNECTED_TEXT";
        const string BindCommand = "BIND_COMMAND";
        const string BindSetupCommand1 = "BIND_SETUP_COMMAND_1";
        const string BindSetupCommand2 = "BIND_SETUP_COMMAND_2";
        const string BindSetupCommand3 = "BIND_SETUP_COMMAND_3";

        /// <summary>
        /// Queue of addresses from the latest search that are neither in the history nor
        /// duplicated. Index 0 is the device whose name is being queried, and it is removed once
        /// its name reply arrives.
        /// </summary>
        List<string> _foundedDevices = new List<string>();
        ICommunication _comm;
        /// <summary>
        /// Kept in step with listBox1: entries are added, and cleared, together with the list items
        /// and in the same order, so a list box index is also an index into this list.
        /// btconnect_Click depends on that.
        /// </summary>
        List<QUADATIA.CommunicationLibrary.BluetoothItem> _deviceHistory = new List<BluetoothItem>();
        /// <summary>
        /// Stays 1 unless the version reply overrides it. Any value below 1.102 selects the old
        /// name query and pattern: 1.101 uses the old ones, 1.102 the new ones.
        /// </summary>
        double searchVersion = 1;

        /// <summary>
        /// Holds every piece of text read while not Idle, because one reply can arrive over several
        /// DataReceived calls. It is emptied when a search or connect starts and after each reply
        /// is used.
        /// </summary>
        System.Text.StringBuilder searchReceiveString = new StringBuilder(2048);

        /// <summary>
        /// History entry chosen in btconnect_Click. The Connect phase uses its address to find the
        /// echoed command and to resend it, and WriteBtMacFile writes it out.
        /// </summary>
        BluetoothItem settingSelectedDevice;
        string configFile = string.Empty;

        DeviceStatus _status = DeviceStatus.Idle;
        /// <summary>
        /// Counts error replies during Connect. The attempt is abandoned on the ninth error, once
        /// the count exceeds 8.
        /// </summary>
        int _tryConnectTime = 0;

        /// <summary>
        /// Progress form that runs its own message loop on a separate thread, so it is only touched
        /// through pgb.Invoke.
        /// </summary>
        frmProgressBar pgb;

        /// <summary>
        /// Sets up controls first, then the configuration path and the DataReceived subscription,
        /// then fills listBox1 from the loaded history in order. Last, it asks for the version
        /// synchronously. _status is still Idle at that point, so the handler leaves the reply
        /// unread and SendCommand's ReadExisting can see it.
        /// </summary>
        public frmBTSearch_STM(ICommunication comm)
        {
            InitializeComponent();

            {
                // CodeBase is a URI string. The whole regex match (group 0) gets its text replaced
                // to become a path.
                string currentDir = System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase;
                currentDir = Regex.Match(currentDir, CodeBasePattern).Groups[0].Value.Replace(CodeBaseOldText, CodeBaseNewText);
                // Where the CodeBase does not match (Mono's file:/// form), there is no folder
                // (null, which the walk below leaves as it is), so the file name alone keeps the
                // configuration in the working folder.
                if (currentDir.Length == 0)
                    currentDir = null;

                // Climbs until the parent is the root, which leaves the top-level folder. For
                // "C:\a\b\c.dll": "C:\a\b", then "C:\a", whose parent "C:\" equals the root, so it
                // stops at "C:\a". The file name is then appended directly, with no separator
                // added.
                while (Path.GetPathRoot(currentDir) != Path.GetDirectoryName(currentDir))
                {
                    currentDir = Path.GetDirectoryName(currentDir);
                }

                this.configFile = currentDir + ConfigFileName;
            }

            this._comm = comm;

            comm.DataReceived += new DataReceiveEventHandler(comm_DataReceived);

            LoadConfig();

            foreach (BluetoothItem item in _deviceHistory)
            {
                listBox1.Items.Add(item.Alias);
            }

            _comm.WriteLine("");

            // Up to 2 sends with 1000 ms of waiting each, so up to about 2 s. If nothing matches,
            // searchVersion stays 1 and the old name commands are used.
            Match m0 = SendCommand(VersionCommand, VersionAckPattern, RegexOptions.None, 2, 1000);
            if (m0.Success)
            {
                this.searchVersion = Trans.ParseDouble(m0.Groups[VersionGroupName].Value);
            }
        }

        /// <summary>
        /// Unsubscribes first so that no reply is handled while closing. Errors from saving are
        /// swallowed so the form still closes when the file cannot be written.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            Cursor.Current = Cursors.Default;
            _comm.DataReceived -= new DataReceiveEventHandler(comm_DataReceived);

            try
            {
                this.Invoke(new System.EventHandler(delegate
                {
                    this.SaveConfig();
                }));
            }
            catch { }

            base.OnClosing(e);
            
        }

        /// <summary>
        /// Starts a search. With checkBox1 cleared, the history and the list are emptied together
        /// so their indexes stay paired. The buttons stay disabled until comm_DataReceived
        /// re-enables them at the end of the search.
        /// </summary>
        private void btnHis_Click(object sender, EventArgs e)
        {
            if (checkBox1.Checked == false)
            {
                _deviceHistory.Clear();
                listBox1.Items.Clear();
            }

            searchReceiveString.Remove(0, searchReceiveString.Length);

            Cursor.Current = Cursors.WaitCursor;

            btnHis.Enabled = false;
            btconnect.Enabled = false;
            button2.Enabled = false;

            _foundedDevices.Clear();
            // The status must be Search before the command goes out, or the handler would ignore
            // the reply.
            _status = DeviceStatus.Search;

            _comm.WriteLine("");
            _comm.WriteLine(SearchCommand);
        }

        /// <summary>
        /// Does nothing without a selection. Otherwise it starts the progress form on its own
        /// thread and picks the history entry at the list index. It then either sends one connect
        /// command, which the handler resends after each error, or runs the bind sequence.
        /// </summary>
        private void btconnect_Click(object sender, EventArgs e)
        {
            try
            {
                if (listBox1.Items.Count == 0)
                {
                    return;
                }

                if (listBox1.SelectedIndex == -1)
                {
                    return;
                }

                Thread t = new Thread(new ThreadStart(delegate
                {
                    pgb = new frmProgressBar(global::QUADATIA.CommunicationLibrary.Properties.Resources.Txt_BTConnecting);
                    Application.Run(pgb);
                }));
                t.Start();

                settingSelectedDevice = _deviceHistory[listBox1.SelectedIndex];

                Cursor.Current = Cursors.WaitCursor;

                btnHis.Enabled = false;
                btconnect.Enabled = false;
                // button2 stays enabled so the user can abort the attempt.
                button2.Enabled = true;

                _foundedDevices.Clear();
                // The state is reset before any command is written, so that the handler only
                // parses replies to this attempt.
                _status = DeviceStatus.Connect;
                searchReceiveString.Remove(0, searchReceiveString.Length);
                _tryConnectTime = 0;

                _comm.WriteLine("");

                WriteBtMacFile();

                if (checkBox5.Checked == false)
                {
                    _comm.WriteLine(ConnectCommand + settingSelectedDevice.Address);
                }
                else
                {
                    _comm.WriteLine(BindCommand + settingSelectedDevice.Address);
                    Thread.Sleep(1000);
                    _comm.WriteLine(BindSetupCommand1);
                    Thread.Sleep(1000);
                    _comm.WriteLine(BindSetupCommand2);
                    Thread.Sleep(1000);
                    _comm.WriteLine(BindSetupCommand3);
                    Thread.Sleep(1000);
                    BTSerial.ResetBT();
                    Thread.Sleep(1000);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.StackTrace);
            }
        }

        /// <summary>
        /// Overwrites BtMac.txt with three lines: a marker, the selected address, and the first
        /// comma-separated field of DeviceSetting.
        /// </summary>
        private void WriteBtMacFile()
        {
            string pdapath = System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase;
            // The folder is everything up to and including the last backslash. With no backslash,
            // LastIndexOf gives -1, the substring is empty, and the file name alone is used.
            pdapath = pdapath.Substring(0, pdapath.LastIndexOf('\\') + 1);

            using (StreamWriter sw = new StreamWriter(pdapath + @"BtMac.txt", false))
            {
                sw.WriteLine("BT_MAC_START");
                sw.WriteLine(settingSelectedDevice.Address);
                sw.WriteLine(_comm.DeviceSetting.Split(',')[0]);
            }
        }

        /// <summary>
        /// State machine over the accumulated reply text. Each call appends the new text and
        /// searches the whole buffer. When a needed marker is still missing it returns without
        /// clearing, so the next call sees the longer text.
        /// </summary>
        private void comm_DataReceived(ICommunication sender, int receivedDataLength)
        {
            if (_status == DeviceStatus.Idle)
            {
                return;
            }

            int startIndex = 0;
            int endIndex = 0;

            searchReceiveString.Append(_comm.ReadExisting());
            string received = searchReceiveString.ToString();

            string deviceName = string.Empty;
            bool bindMode;

            switch (_status)
            {
                case DeviceStatus.Search:
                    {
                        // A complete search reply starts at the echoed command and ends at the
                        // first ResponseEnd after it.
                        startIndex = received.IndexOf(SearchCommand);
                        if (startIndex == -1)
                        {
                            return;
                        }

                        endIndex = received.IndexOf(ResponseEnd, startIndex);
                        if (endIndex == -1)
                        {
                            return;
                        }

                        string searchResult = received.Substring(startIndex, endIndex - startIndex);

                        MatchCollection addresses = Regex.Matches(searchResult, AddressPattern, RegexOptions.Compiled);
                        // A reply with no addresses ends the search at once.
                        if (addresses.Count == 0)
                        {
                            _status = DeviceStatus.Idle;
                            Cursor.Current = Cursors.Default;

                            try
                            {
                                this.Invoke(new EventHandler(delegate
                                {
                                    btconnect.Enabled = false;
                                    btnHis.Enabled = true;
                                    FlashSearchButton();
                                }));
                            }
                            catch { }
                            return;
                        }

                        // Keeps only new addresses. For a reply listing A, B, A with A already in
                        // history, the queue ends up as [B].
                        foreach (Match address in addresses)
                        {
                            if (IsInHistory(address.Value))
                            {
                                continue;
                            }

                            if (_foundedDevices.Contains(address.Value))
                            {
                                continue;
                            }

                            _foundedDevices.Add(address.Value);
                        }

                        searchReceiveString.Remove(0, searchReceiveString.Length);

                        if (_foundedDevices.Count == 0)
                        {
                            _status = DeviceStatus.Idle;

                            try
                            {
                                this.Invoke(new EventHandler(delegate
                                {
                                    btconnect.Enabled = false;
                                    btnHis.Enabled = true;
                                    FlashSearchButton();
                                    Cursor.Current = Cursors.Default;
                                }));
                            }
                            catch { }
                            return;
                        }

                        // Names are queried one at a time from the head of the queue. Each reply
                        // to a query triggers the query for the next address.
                        _status = DeviceStatus.FindNew;

                        try
                        {
                            this.Invoke(new EventHandler(delegate
                            {
                                button2.Enabled = true;
                            }));
                        }
                        catch { }

                        _comm.WriteLine("");
                        _comm.WriteLine((searchVersion < 1.102 ? OldNameQueryCommand : NameQueryCommand) + _foundedDevices[0]);
                        return;
                    }

                case DeviceStatus.FindNew:
                    {
                        // Waits for the echo of the query for the current head address, and for
                        // the end marker after it.
                        startIndex = received.IndexOf((searchVersion < 1.102 ? OldNameQueryCommand : NameQueryCommand) + _foundedDevices[0]);
                        if (startIndex == -1)
                        {
                            return;
                        }

                        endIndex = received.IndexOf(ResponseEnd, startIndex);
                        // An error reply skips this device without adding it to the history. Text
                        // up to 10 characters past the error marker is dropped from the buffer.
                        if (endIndex == -1)
                        {
                            endIndex = received.IndexOf(ResponseError, startIndex);
                            if (endIndex == -1)
                            {
                                return;
                            }

                            searchReceiveString.Remove(0, endIndex + 10);

                            // When the failing address was the last one, the search ends and that
                            // address stays queued until the next search or connect clears the
                            // queue.
                            if (_foundedDevices.Count <= 1)
                            {
                                _status = DeviceStatus.Idle;
                                Cursor.Current = Cursors.Default;

                                try
                                {
                                    this.Invoke(new EventHandler(delegate
                                    {
                                        btconnect.Enabled = listBox1.SelectedIndex != -1;
                                        btnHis.Enabled = true;
                                        FlashSearchButton();
                                    }));
                                }
                                catch { }
                                return;
                            }

                            _foundedDevices.RemoveAt(0);

                            _comm.WriteLine("");
                            _comm.WriteLine((searchVersion < 1.102 ? OldNameQueryCommand : NameQueryCommand) + _foundedDevices[0]);
                            return;
                        }

                        deviceName = received.Substring(startIndex, endIndex - startIndex);

                        // When the version is below 1.102, the old pattern's result replaces the
                        // new one. The whole match becomes the alias, and UnknownDeviceName is
                        // used when nothing matches.
                        Match m = Regex.Match(deviceName, NamePattern, RegexOptions.Compiled);
                        if (searchVersion < 1.102)
                        {
                            m = Regex.Match(deviceName, OldNamePattern, RegexOptions.Compiled);
                        }

                        if (m.Success)
                        {
                            deviceName = m.Value;
                        }
                        else
                        {
                            deviceName = UnknownDeviceName;
                        }

                        searchReceiveString.Remove(0, searchReceiveString.Length);

                        try
                        {
                            // Adds the history entry, adds the list item and dequeues the head in
                            // one synchronous Invoke. That keeps the history and list paired, and
                            // the queue count is already updated before the check below.
                            this.Invoke(new EventHandler(delegate
                            {
                                BluetoothItem item = new BluetoothItem();
                                item.Address = _foundedDevices[0];
                                item.Alias = deviceName;
                                _deviceHistory.Add(item);

                                listBox1.Items.Add(deviceName);

                                _foundedDevices.RemoveAt(0);
                            }));
                        }
                        catch { }

                        if (_foundedDevices.Count == 0)
                        {
                            try
                            {
                                this.Invoke(new EventHandler(delegate
                                {
                                    // After a search, the first item is selected only if the user
                                    // has not chosen one, so that Connect is usable right away.
                                    if (listBox1.SelectedIndex == -1 && listBox1.Items.Count > 0)
                                    {
                                        listBox1.SelectedIndex = 0;
                                    }

                                    btconnect.Enabled = listBox1.SelectedIndex != -1;
                                    btnHis.Enabled = true;
                                    FlashSearchButton();
                                }));
                            }
                            catch { }

                            _status = DeviceStatus.Idle;
                            Cursor.Current = Cursors.Default;
                            return;
                        }

                        _comm.WriteLine("");
                        _comm.WriteLine((searchVersion < 1.102 ? OldNameQueryCommand : NameQueryCommand) + _foundedDevices[0]);
                        return;
                    }

                case DeviceStatus.Connect:
                    {
                        bindMode = false;

                        try
                        {
                            // The checkbox is read on the UI thread. If Invoke fails, bindMode
                            // stays false.
                            this.Invoke(new EventHandler(delegate
                            {
                                bindMode = checkBox5.Checked;
                            }));
                        }
                        catch { }

                        // In bind mode ConnectedText may appear anywhere in the buffer. Otherwise
                        // it must follow the echoed connect command for the selected address.
                        if (bindMode)
                        {
                            endIndex = received.IndexOf(ConnectedText);
                        }
                        else
                        {
                            startIndex = received.IndexOf(ConnectCommand + settingSelectedDevice.Address);
                            if (startIndex == -1)
                            {
                                return;
                            }

                            endIndex = received.IndexOf(ConnectedText, startIndex);
                        }

                        if (endIndex != -1)
                        {
                            _tryConnectTime = 0;

                            if (pgb != null)
                            {
                                try
                                {
                                    pgb.Invoke(new EventHandler(delegate
                                    {
                                        pgb.Running = false;
                                    }));
                                }
                                catch { }
                            }

                            try
                            {
                                this.Invoke(new EventHandler(delegate
                                {
                                    // Setting DialogResult closes the modal form with OK.
                                    DialogResult = DialogResult.OK;
                                }));
                            }
                            catch { }
                            return;
                        }

                        // In bind mode startIndex is still 0, so the error marker is looked for
                        // from the start of the buffer.
                        endIndex = received.IndexOf(ResponseError, startIndex);
                        if (endIndex == -1)
                        {
                            return;
                        }

                        searchReceiveString.Remove(0, endIndex + 10);

                        _tryConnectTime++;

                        // Stops after the ninth error reply: stops the progress form, restores the
                        // buttons, returns to Idle and shows the failure message.
                        if (_tryConnectTime > 8)
                        {
                            Cursor.Current = Cursors.Default;

                            if (pgb != null)
                            {
                                try
                                {
                                    pgb.Invoke(new EventHandler(delegate
                                    {
                                        pgb.Running = false;
                                    }));
                                }
                                catch { }
                                Application.DoEvents();
                            }

                            try
                            {
                                this.Invoke(new EventHandler(delegate
                                {
                                    btconnect.Enabled = listBox1.SelectedIndex != -1;
                                    btnHis.Enabled = true;
                                    FlashSearchButton();
                                }));
                            }
                            catch { }

                            _status = DeviceStatus.Idle;

                            MessageBox.Show(global::QUADATIA.CommunicationLibrary.Properties.Resources.MSG_STM_BT_FAILD);
                            return;
                        }

                        // Only plain connect resends. Bind mode just waits for more replies.
                        if (bindMode == false)
                        {
                            _comm.WriteLine(ConnectCommand + settingSelectedDevice.Address);
                        }
                        return;
                    }

                default:
                    return;
            }
        }

        /// <summary>
        /// Aborts a running search or connect. Switching to Idle makes later replies ignored. The
        /// found-device queue and the buffer are left until the next start clears them.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            if (pgb != null)
            {
                try
                {
                    pgb.Invoke(new System.EventHandler(delegate
                    {
                        pgb.Running = false;
                    }));
                }
                catch { }
                Application.DoEvents();
            }

            _status = DeviceStatus.Idle;
            Cursor.Current = Cursors.Default;

            btconnect.Enabled = listBox1.SelectedIndex != -1;
            btnHis.Enabled = true;

            Thread.Sleep(10);
            FlashSearchButton();
        }

        /// <summary>
        /// Stops the progress form if there is one, then closes the dialog with Cancel.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (pgb != null)
            {
                try
                {
                    pgb.Invoke(new System.EventHandler(delegate
                    {
                        pgb.Running = false;
                    }));
                }
                catch { }
                Application.DoEvents();
            }

            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Enter acts like the Connect button, but only while that button is enabled.
        /// </summary>
        private void listBox1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Return && btconnect.Enabled)
            {
                btconnect_Click(btconnect, new EventArgs());
            }
        }

        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Selecting during a search or connect does not enable Connect; only the end of the
            // exchange does.
            btconnect.Enabled = listBox1.SelectedIndex != -1 && _status == DeviceStatus.Idle;
        }

        /// <summary>
        /// Overwrites the file with the header line followed by one line per history entry, using
        /// the entry's ToString, in list order so the list keeps its order when reloaded.
        /// </summary>
        public void SaveConfig()
        {
            StreamWriter sw = File.CreateText(configFile);
            sw.WriteLine(ConfigHeader);
            foreach (BluetoothItem item in _deviceHistory)
            {
                sw.WriteLine(item.ToString());
            }
            sw.Close();
        }

        /// <summary>
        /// Clears the history first, so an absent file or a bad header leaves it empty. The version
        /// taken from the header is passed to TryParse for every following line, and lines that
        /// fail to parse are skipped. For an empty file, ReadLine gives null, which is matched as
        /// an empty string and fails.
        /// </summary>
        public void LoadConfig()
        {
            _deviceHistory.Clear();

            double configVersion = -1;

            if (File.Exists(configFile) == false)
            {
                return;
            }

            StreamReader sr = File.OpenText(configFile);

            string line = sr.ReadLine();
            Match m = Regex.Match(line ?? string.Empty, ConfigHeaderPattern);
            if (m.Success)
            {
                configVersion = Trans.ParseDouble(m.Groups[VersionGroupName].Value);

                while (sr.Peek() != -1)
                {
                    line = sr.ReadLine();

                    BluetoothItem item;
                    if (BluetoothItem.TryParse(line, configVersion, out item))
                    {
                        _deviceHistory.Add(item);
                    }
                }
            }

            sr.Close();
        }

        /// <summary>
        /// Blinks the search button three times, 10 ms per half-step, blocking the calling thread
        /// about 60 ms. Update forces the green color to paint before the pause.
        /// </summary>
        private void FlashSearchButton()
        {
            Color oldColor = btnHis.BackColor;

            for (int i = 0; i < 3; i++)
            {
                btnHis.BackColor = Color.LightGreen;
                btnHis.Update();
                Thread.Sleep(10);

                btnHis.BackColor = oldColor;
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Exact string comparison, run once for every history entry per address.
        /// </summary>
        private bool IsInHistory(string address)
        {
            foreach (BluetoothItem item in _deviceHistory)
            {
                if (item.Address == address)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes the command up to sendtime times, polling every 10 ms for up to waitackms each
        /// time. The received text builds up across attempts, so an acknowledgement split between
        /// attempts still counts. With sendtime 0 it writes nothing and returns false. The
        /// TickCount subtraction stays correct across the counter's wrap, since int arithmetic is
        /// unchecked by default.
        /// </summary>
        public bool SendCommand(ICommunication comm, string send, string ack, int sendtime, int waitackms)
        {
            StringBuilder received = new StringBuilder(1024);

            for (int i = 0; i < sendtime; i++)
            {
                comm.WriteLine(send);

                int startTime = Environment.TickCount;
                while (Environment.TickCount - startTime < waitackms)
                {
                    received.Append(comm.ReadExisting());
                    if (received.ToString().IndexOf(ack) != -1)
                    {
                        return true;
                    }
                    Thread.Sleep(10);
                }
            }

            return false;
        }

        /// <summary>
        /// Works like the other overload, but matches a regex against all text received so far and
        /// polls without sleeping. It returns the first successful match, otherwise the last failed
        /// match, or Match.Empty when sendtime is 0.
        /// </summary>
        public Match SendCommand(string send, string ackPattern, RegexOptions regexOption, int sendtime, int waitackms)
        {
            StringBuilder received = new StringBuilder(1024);
            Match ack = Match.Empty;

            for (int i = 0; i < sendtime; i++)
            {
                _comm.WriteLine(send);

                int startTime = Environment.TickCount;
                while (Environment.TickCount - startTime < waitackms)
                {
                    received.Append(_comm.ReadExisting());
                    ack = Regex.Match(received.ToString(), ackPattern, regexOption);
                    if (ack.Success)
                    {
                        return ack;
                    }
                }
            }

            return ack;
        }

    }
}
