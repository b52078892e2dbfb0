/*
 * Runs a Bluetooth device search dialog over an ICommunication link. Each button click sets a
 * SearchState and starts a two-second poll timer. Each tick resends the command for that state
 * until a reply moves the state on or the tick limit gives up. Replies arrive through the
 * DataReceived event and collect in a buffer; while listing, they are parsed into BluetoothItem
 * entries that are shown by alias. Devices and list box entries are added in the same order, so a
 * list index picks a device. The device list is loaded from a configuration file at construction
 * and written back on close or connect when the save box is checked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using QUADATIA.CommunicationLibrary.Properties;

namespace QUADATIA.CommunicationLibrary
{
	public class frmBTSearch : Form
	{
		/// <summary>
		/// Idle makes DataReceived ignore input. Searching, Stopping and Connecting are the states
		/// whose commands the timer resends; any other state ends polling at the next tick.
		/// </summary>
		private enum SearchState
		{
			Idle = 0,
			Searching = 1,
			Listing = 2,
			Finished = 3,
			Stopping = 4,
			Stopped = 5,
			Connecting = 6,
			Connected = 7
		}

		private IContainer components;

		private CheckBox chkSave;

		private Button btnSearch;

		private Button btnStop;

		private Button btnConnect;

		private Button btnCancel;

		private ListBox lstDevices;

		private Label lblInfo;

		private System.Windows.Forms.Timer tmrPoll;

		private ICommunication communication;

		/// <summary>
		/// Kept index-aligned with lstDevices.Items, since each clear or add in the shown paths is
		/// done to both in the same order.
		/// </summary>
		private List<BluetoothItem> devices = new List<BluetoothItem>();

		private BluetoothItem selectedDevice;

		private SearchState state;

		/// <summary>
		/// Ticks since the last command started; every button that starts polling resets it to
		/// zero.
		/// </summary>
		private int tickCount;

		/// <summary>
		/// Reply text gathered across DataReceived calls until a marker or a whole entry is
		/// present; cleared whenever a new command starts.
		/// </summary>
		private StringBuilder received = new StringBuilder(2048);

		private string configPath = string.Empty;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(frmBTSearch));
			chkSave = new CheckBox();
			btnSearch = new Button();
			btnStop = new Button();
			btnConnect = new Button();
			btnCancel = new Button();
			lstDevices = new ListBox();
			lblInfo = new Label();
			tmrPoll = new System.Windows.Forms.Timer();
			SuspendLayout();
			resources.ApplyResources(chkSave, f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(2706));
			chkSave.Checked = true;
			chkSave.CheckState = CheckState.Checked;
			chkSave.Name = f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(2706);
			resources.ApplyResources(btnSearch, f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(2734));
			btnSearch.Name = f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(2734);
			btnSearch.Tag = f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(2756);
			btnSearch.Click += new EventHandler(btnSearch_Click);
			resources.ApplyResources(btnStop, f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(2768));
			btnStop.Name = f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(2768);
			btnStop.Tag = f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(2756);
			btnStop.Click += new EventHandler(btnStop_Click);
			resources.ApplyResources(btnConnect, f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(2800));
			btnConnect.Name = f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(2800);
			btnConnect.Tag = f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(2756);
			btnConnect.Click += new EventHandler(btnConnect_Click);
			resources.ApplyResources(btnCancel, f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(2824));
			btnCancel.Name = f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(2824);
			btnCancel.Tag = f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(2756);
			btnCancel.Click += new EventHandler(btnCancel_Click);
			resources.ApplyResources(lstDevices, f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(2842));
			lstDevices.Name = f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(2842);
			lstDevices.KeyDown += new KeyEventHandler(lstDevices_KeyDown);
			resources.ApplyResources(lblInfo, f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(1186));
			lblInfo.Name = f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(1186);
			tmrPoll.Interval = 2000;
			tmrPoll.Tick += new EventHandler(tmrPoll_Tick);
			AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
			AutoScaleMode = AutoScaleMode.Dpi;
			resources.ApplyResources(this, f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(1774));
			ControlBox = false;
			Controls.Add(chkSave);
			Controls.Add(lblInfo);
			Controls.Add(lstDevices);
			Controls.Add(btnCancel);
			Controls.Add(btnConnect);
			Controls.Add(btnStop);
			Controls.Add(btnSearch);
			FormBorderStyle = FormBorderStyle.None;
			Name = f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(2868);
			ResumeLayout(false);
		}

		public frmBTSearch(ICommunication comm)
		{
			InitializeComponent();
			string path = Assembly.GetExecutingAssembly().GetName().CodeBase;
			path = Regex.Match(path, f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(70)).Groups[0].Value.Replace(f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(108), f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(114));
			// Where the CodeBase does not match (Mono's file:/// form), there is no folder (null,
			// which the walk below leaves as it is), so the file name alone keeps the
			// configuration in the working folder.
			if (path.Length == 0)
				path = null;
			// Climbs until the parent is the root, so \a\b\c.dll ends as \a, the top-level folder
			// that the configuration file name is appended to.
			while (Path.GetPathRoot(path) != Path.GetDirectoryName(path))
			{
				path = Path.GetDirectoryName(path);
			}
			configPath = path + f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(2894);
			communication = comm;
			communication.DataReceived += new DataReceiveEventHandler(communication_DataReceived);
			// Devices are loaded before the list box is filled, so the aliases follow the order of
			// devices.
			LoadConfig();
			foreach (BluetoothItem item in devices)
			{
				lstDevices.Items.Add(item.Alias);
			}
			UpdateButtons();
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			Cursor.Current = Cursors.Default;
			// Polling ends with the dialog, or a cancelled search would go on writing to the port.
			tmrPoll.Enabled = false;
			// A new delegate over the same method and target compares equal, so this removes the
			// handler added in the constructor.
			communication.DataReceived -= new DataReceiveEventHandler(communication_DataReceived);
			SaveConfigOnUiThread();
			base.OnClosing(e);
		}

		private void btnSearch_Click(object sender, EventArgs e)
		{
			// Both lists are cleared together to keep their indexes aligned.
			devices.Clear();
			lstDevices.Items.Clear();
			state = SearchState.Searching;
			received.Remove(0, received.Length);
			tickCount = 0;
			tmrPoll.Enabled = true;
			Cursor.Current = Cursors.WaitCursor;
			UpdateButtons();
		}

		private void btnStop_Click(object sender, EventArgs e)
		{
			// While connecting, Stop just gives up: Finished makes the next tick end polling
			// without sending anything.
			if (state == SearchState.Connecting)
			{
				state = SearchState.Finished;
			}
			else
			{
				state = SearchState.Stopping;
				received.Remove(0, received.Length);
			}
			tickCount = 0;
			tmrPoll.Enabled = true;
			Cursor.Current = Cursors.WaitCursor;
			UpdateButtons();
		}

		private void btnConnect_Click(object sender, EventArgs e)
		{
			if (lstDevices.Items.Count == 0)
			{
				return;
			}
			if (lstDevices.SelectedIndex == -1)
			{
				return;
			}
			// Relies on devices and list items sharing indexes.
			selectedDevice = devices[lstDevices.SelectedIndex];
			state = SearchState.Connecting;
			received.Remove(0, received.Length);
			tickCount = 0;
			tmrPoll.Enabled = true;
			Cursor.Current = Cursors.WaitCursor;
			UpdateButtons();
			SaveLastDevice();
		}

		/// <summary>
		/// Writes the chosen address and the first field of the device setting beside the assembly
		/// as soon as a connect starts, before any reply confirms it.
		/// </summary>
		private void SaveLastDevice()
		{
			string path = Assembly.GetExecutingAssembly().GetName().CodeBase;
			path = path.Substring(0, path.LastIndexOf('\\') + 1);
			using (StreamWriter writer = new StreamWriter(path + f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(1102), false))
			{
				writer.WriteLine(f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(1160));
				writer.WriteLine(selectedDevice.Address);
				writer.WriteLine(communication.DeviceSetting.Split(f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(320).ToCharArray())[0]);
			}
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		private void lstDevices_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter works as Connect only while that button is enabled, that is, when no poll is
			// running and devices exist.
			if (e.KeyData == Keys.Return && btnConnect.Enabled)
			{
				btnConnect_Click(btnConnect, new EventArgs());
			}
		}

		private void tmrPoll_Tick(object sender, EventArgs e)
		{
			// Post-increment: the ticks that read 0 to 3 send the command, giving four tries two
			// seconds apart. The fifth tick, ten seconds in, resets to Idle and shows the busy
			// message.
			if (tickCount++ > 3)
			{
				state = SearchState.Idle;
				tmrPoll.Enabled = false;
				UpdateButtons();
				Cursor.Current = Cursors.Default;
				MessageBox.Show(Resources.String_BT_busy);
				return;
			}
			try
			{
				// The command is resent on each tick because no reply has moved the state on yet;
				// any other state means one has, so polling ends.
				switch (state)
				{
				case SearchState.Searching:
					communication.Write(f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(2926));
					break;
				case SearchState.Stopping:
					communication.Write(f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(2946));
					break;
				case SearchState.Connecting:
					communication.Write(string.Format(f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(476), selectedDevice.Address));
					break;
				default:
					tmrPoll.Enabled = false;
					Cursor.Current = Cursors.Default;
					UpdateButtons();
					break;
				}
			}
			catch (Exception ex)
			{
				// Errors are appended to a log file and polling goes on, so a failing port still
				// reaches the tick limit.
				QUADATIA_IO.AppendStringToFile(QUADATIA_IO.CurrentPath + f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(724), f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(2972) + ex.Message + f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(326) + ex.StackTrace + f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(326));
			}
		}

		private void communication_DataReceived(ICommunication sender, int count)
		{
			if (state == SearchState.Idle)
			{
				return;
			}
			// The whole buffer is searched each time, so a marker split across two reads is still
			// found.
			received.Append(communication.ReadExisting());
			string text = received.ToString();
			int index = text.IndexOf(f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(530));
			if (index == -1)
			{
				index = text.IndexOf(f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(710));
			}
			// Either of the two markers counts as a reply. States not in the switch, such as
			// Listing, stay as they are.
			if (index != -1)
			{
				switch (state)
				{
				case SearchState.Searching:
					state = SearchState.Listing;
					break;
				case SearchState.Connecting:
					state = SearchState.Connected;
					try
					{
						// Invoke runs OnConnected on the form's thread; if the call fails, for
						// example after the form is gone, the failure is ignored.
						Invoke(new EventHandler(OnConnected));
					}
					catch
					{
					}
					break;
				case SearchState.Stopping:
					state = SearchState.Stopped;
					break;
				}
			}
			if (state != SearchState.Listing)
			{
				return;
			}
			if (Regex.Match(text, f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(3024)).Success)
			{
				MatchCollection matches = Regex.Matches(text, f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(3060), RegexOptions.Compiled);
				if (matches.Count > 0)
				{
					foreach (Match match in matches)
					{
						BluetoothItem item = new BluetoothItem();
						item.Address = match.Groups[f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(3192)].Value;
						item.Alias = match.Groups[f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(3210)].Value;
						devices.Add(item);
						try
						{
							Invoke(new EventHandler(delegate
							{
								lstDevices.Items.Add(item.Alias);
							}));
						}
						catch
						{
						}
					}
					Match last = matches[matches.Count - 1];
					// Drops everything up to the end of the last entry, so parsed entries are not
					// added again and a partial entry at the end waits for more data.
					received.Remove(0, last.Index + last.Length);
				}
			}
			if (Regex.Match(text, f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(3224)).Success)
			{
				// Cursor and state are set on this thread before UpdateButtons runs on the UI
				// thread, so that call sees the finished state.
				Cursor.Current = Cursors.Default;
				state = SearchState.Finished;
				try
				{
					// Button states are refreshed on the form's thread once the end of the list is
					// seen.
					Invoke(new EventHandler(UpdateButtonsHandler));
				}
				catch
				{
				}
				received.Remove(0, received.Length);
			}
		}

		private void SaveConfigOnUiThread()
		{
			EventHandler handler = new EventHandler(SaveConfigHandler);
			try
			{
				// Invoke runs the save on the form's thread, whether it is called from that thread
				// or another; errors are swallowed.
				Invoke(handler);
			}
			catch
			{
			}
		}

		private void UpdateButtons()
		{
			// While the timer runs, only Stop may be enabled, and only during a search; otherwise
			// the state decides.
			if (tmrPoll.Enabled)
			{
				btnConnect.Enabled = false;
				btnSearch.Enabled = false;
				btnStop.Enabled = state == SearchState.Searching;
				return;
			}
			switch (state)
			{
			case SearchState.Idle:
			case SearchState.Finished:
			case SearchState.Stopped:
			case SearchState.Connected:
				btnConnect.Enabled = devices.Count > 0;
				btnSearch.Enabled = true;
				btnStop.Enabled = false;
				if (!btnConnect.Enabled)
				{
					btnSearch.Focus();
					return;
				}
				lstDevices.Focus();
				// Selects the first device if none is selected, so Connect has a target.
				if (lstDevices.SelectedIndex == -1)
				{
					lstDevices.SelectedIndex = 0;
				}
				btnConnect.Focus();
				break;
			case SearchState.Searching:
			case SearchState.Listing:
				btnConnect.Enabled = false;
				btnSearch.Enabled = false;
				btnStop.Enabled = true;
				break;
			case SearchState.Stopping:
				btnConnect.Enabled = false;
				btnSearch.Enabled = false;
				btnStop.Enabled = false;
				break;
			case SearchState.Connecting:
				btnConnect.Enabled = false;
				btnSearch.Enabled = false;
				btnStop.Enabled = true;
				break;
			}
		}

		public void SaveConfig()
		{
			// Overwrites the file with a header line, then one line per device from its ToString
			// text.
			StreamWriter writer = File.CreateText(configPath);
			writer.WriteLine(f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(3254));
			foreach (BluetoothItem item in devices)
			{
				writer.WriteLine(item.ToString());
			}
			writer.Close();
		}

		public void LoadConfig()
		{
			devices.Clear();
			double version = -1d;
			if (!File.Exists(configPath))
			{
				return;
			}
			StreamReader reader = File.OpenText(configPath);
			string line = reader.ReadLine();
			// Without a matching header no device is read. Otherwise the version from the header's
			// named group goes to each TryParse call, and lines that fail to parse are skipped.
			Match header = Regex.Match(line, f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(3310));
			if (header.Success)
			{
				version = Trans.ParseDouble(header.Groups[f8bf2iLxBppysLEKFN.jW8XtS3q2d5eI99jS6.iFpIm0uilC(3410)].Value);
				while (reader.Peek() != -1)
				{
					line = reader.ReadLine();
					BluetoothItem item;
					if (BluetoothItem.TryParse(line, version, out item))
					{
						devices.Add(item);
					}
				}
			}
			reader.Close();
		}

		private void OnConnected(object sender, EventArgs e)
		{
			SaveConfigOnUiThread();
			// Setting DialogResult closes the modal dialog, which also runs OnClosing.
			DialogResult = DialogResult.OK;
		}

		private void UpdateButtonsHandler(object sender, EventArgs e)
		{
			UpdateButtons();
		}

		private void SaveConfigHandler(object sender, EventArgs e)
		{
			// Nothing is written when the save box is unchecked.
			if (chkSave.Checked)
			{
				SaveConfig();
			}
		}
	}
}
