using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using QUADATIA.CommunicationLibrary;
using Xunit;

namespace QUADATIA.Tests
{
    /// <summary>
    /// The Bluetooth, GPRS gateway and raw Windows CE serial links, against the stand-ins.
    /// </summary>
    public class LinkTests
    {
        /// <summary>Runs the action on the first open form of type T, from the dialog's own message loop.</summary>
        static Timer WhenOpen<T>(Action<T> action) where T : Form
        {
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault();
                if (form != null && form.Visible)
                {
                    timer.Stop();
                    action(form);
                }
            };
            timer.Start();
            return timer;
        }

        static void UseHandheld(string code)
        {
            Environment.SetEnvironmentVariable("QUADATIA_HANDHELD", code);
            typeof(ZCore).GetField("m_Instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }

        static string Hidden(int id)
        {
            return StringTable.Get(id);
        }

        [Fact]
        public void Q5BluetoothAcksThroughTheModuleAndSearchesUntilCancelled()
        {
            using (StandIn receiver = new StandIn("22.5 114.25 20"))
            using (MessageBoxes boxes = new MessageBoxes())
            {
                CommLibGlobal.SerialPortType = SerialPortType.OpenNetCF;
                QuadatiaGps gps = QuadatiaGpsFactory.FromGpsType(GpsCfg.QUADATIA_Type.V8, GpsCfg.CommType.BlueTooth_Q5);
                bool searching = false;
                Timer driver = WhenOpen<frmBTSearch>(form =>
                {
                    ((Button)form.Controls[Hidden(2734)]).PerformClick();
                    searching = form.Controls[Hidden(2768)].Enabled && !form.Controls[Hidden(2734)].Enabled;
                    ((Button)form.Controls[Hidden(2824)]).PerformClick();
                });
                bool opened = gps.Open(null, null, receiver.Address + ",115200", GpsCfg.CommType.BlueTooth_Q5);
                driver.Dispose();
                Assert.True(searching);
                Assert.False(opened);
                Assert.False(gps.Comm.IsOpen);
                Assert.False(ZCore.GetBTPowerState());
                // The module is driven at 9600 whatever the link had.
                Assert.Equal(receiver.Address + ",9600", gps.DeviceSetting);
            }
        }

        [Fact]
        public void StollmannBluetoothReachesItsSearchWithoutLeavingAProgressWindow()
        {
            UseHandheld("Q8H");
            using (StandIn receiver = new StandIn("22.5 114.25 20"))
            using (MessageBoxes boxes = new MessageBoxes())
            {
                CommLibGlobal.SerialPortType = SerialPortType.OpenNetCF;
                QuadatiaGps gps = QuadatiaGpsFactory.FromGpsType(GpsCfg.QUADATIA_Type.V8, GpsCfg.CommType.BlueTooth_Stollmann);
                bool shown = false;
                Timer driver = WhenOpen<frmBTSearch_STM>(form =>
                {
                    shown = true;
                    // Connect with nothing chosen returns at once.
                    ((Button)form.Controls["btconnect"]).PerformClick();
                    ((Button)form.Controls["btnCancel"]).PerformClick();
                });
                bool opened = gps.Open(null, null, receiver.Address + ",115200", GpsCfg.CommType.BlueTooth_Stollmann);
                driver.Dispose();
                System.Threading.Thread.Sleep(500);
                Assert.True(shown);
                Assert.False(opened);
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is frmProgressBar);
            }
        }

        [DllImport("libc")] static extern int symlink(string target, string link);

        [Theory]
        [InlineData(GpsCfg.CommType.BlueTooth_IC)]
        [InlineData(GpsCfg.CommType.BlueTooth_Stollmann)]
        public void LastBluetoothDeviceReconnectsWithoutDialogs(GpsCfg.CommType type)
        {
            UseHandheld("Q8H");
            string folder = Path.Combine(Path.GetTempPath(), "quadatia-bt-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            using (StandIn receiver = new StandIn("22.5 114.25 20"))
            {
                // The headless IC open names the module's port with "RFCOMM" after it.
                symlink(receiver.Address, Path.Combine(folder, "COM5RFCOMM"));
                string port = type == GpsCfg.CommType.BlueTooth_IC ? Path.Combine(folder, "COM5") : receiver.Address;
                string marker = type == GpsCfg.CommType.BlueTooth_IC ? GPSXml.CommType_BlueTooth_IC : GPSXml.CommType_BlueTooth_Stollmann;
                File.WriteAllText(GPSXml.CFGFILENAME, marker + "\r\n001122AABBCC\r\n" + port + "\r\n");
                try
                {
                    CommLibGlobal.SerialPortType = SerialPortType.OpenNetCF;
                    QuadatiaGps gps = QuadatiaGpsFactory.FromGpsType(GpsCfg.QUADATIA_Type.V8, type);
                    gps.IsMessageMode = false;
                    gps.ConnectLastGPS = true;
                    int positions = 0;
                    gps.OnData += (m, raw) => { if (m.Position.Data.Blh84.B != 0) positions++; };
                    Assert.True(gps.Open(null, null, "COM1,115200", type));
                    Assert.True(PseudoTerminal.WaitFor(() => positions > 0, 5000));
                    Assert.Equal(GpsCfg.CommType.BlueTooth_IC == type ? Path.Combine(folder, "COM5RFCOMM") + ",115200" : port + ",115200", gps.DeviceSetting);
                    Assert.True(gps.Close());
                }
                finally
                {
                    File.Delete(GPSXml.CFGFILENAME);
                    Directory.Delete(folder, true);
                }
            }
        }

        [Fact]
        public void CardBluetoothOpensItsVirtualPort()
        {
            using (StandIn receiver = new StandIn("22.5 114.25 20"))
            {
                CommLibGlobal.SerialPortType = SerialPortType.OpenNetCF;
                QuadatiaGps gps = QuadatiaGpsFactory.FromGpsType(GpsCfg.QUADATIA_Type.V8, GpsCfg.CommType.BlueTooth_CF);
                gps.IsMessageMode = false;
                int positions = 0;
                gps.OnData += (m, raw) => positions++;
                Assert.True(gps.Open(null, null, receiver.Address + ",115200", GpsCfg.CommType.BlueTooth_CF));
                Assert.True(PseudoTerminal.WaitFor(() => positions > 0, 5000));
                gps.Close();
            }
        }

        static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>Fills the gateway dialog as a user would and presses Connect; the first try uses the given password.</summary>
        static QuadatiaGps OpenGateway(int port, string password, Action<FrmGPRSSet> afterFirstTry, Form parent)
        {
            QuadatiaGps gps = QuadatiaGpsFactory.FromGpsType(GpsCfg.QUADATIA_Type.V8, GpsCfg.CommType.GPRS);
            gps.IsMessageMode = false;
            EventHandler preOpen = (sender, e) =>
            {
                FrmGPRSSet form = (FrmGPRSSet)sender;
                form.Shown += (s, a) =>
                {
                    ((CheckBox)form.Controls["IxFpJVNcBd"]).Checked = true;
                    form.Controls["k5vpKWZruA"].Text = "127.0.0.1";
                    form.Controls["nXkpZuw90T"].Text = port.ToString();
                    form.Controls["LCRpyCJRVC"].Text = "surveyor";
                    form.Controls["KKqpcKNnDX"].Text = password;
                    ((Button)form.Controls["QsypbgNrAm"]).PerformClick();
                    afterFirstTry(form);
                };
            };
            Assert.True(gps.Open(parent, preOpen, "127.0.0.1,0,,", GpsCfg.CommType.GPRS));
            return gps;
        }

        [Fact]
        public void GatewayRefusesAWrongPasswordThenLogsInAndDeliversPositions()
        {
            int port = FreePort();
            using (StandIn gateway = new StandIn("--gateway " + port + " surveyor secret 22.5 114.25 20"))
            using (Form parent = new Form())
            {
                bool stayedOpen = false;
                QuadatiaGps gps = OpenGateway(port, "wrong", form =>
                {
                    stayedOpen = form.DialogResult == DialogResult.None;
                    form.Controls["KKqpcKNnDX"].Text = "secret";
                    ((Button)form.Controls["QsypbgNrAm"]).PerformClick();
                }, parent);
                Assert.True(stayedOpen);
                double latitude = 0;
                gps.OnData += (m, raw) => latitude = m.Position.Data.Blh84.B;
                Assert.True(PseudoTerminal.WaitFor(() => latitude != 0, 5000));
                Assert.Equal(22.5, latitude * 180 / Math.PI, 3);
                // The link's settings are saved, and read back by another link.
                string saved = Path.GetTempFileName();
                gps.Comm.SaveConfig(saved);
                SocketStream again = new SocketStream();
                again.LoadConfig(saved);
                File.Delete(saved);
                Assert.Equal("127.0.0.1," + port + ",surveyor,secret", again.DeviceSetting);
                gps.Close();
            }
        }

        [Fact]
        public void GatewayLinkReconnectsAfterFiftySecondsOfSilence()
        {
            int port = FreePort();
            // The gateway sends for 2 s on each connection, then falls silent.
            using (StandIn gateway = new StandIn("--gateway " + port + " surveyor secret 22.5 114.25 20 2"))
            using (Form parent = new Form())
            using (MessageBoxes boxes = new MessageBoxes())
            {
                QuadatiaGps gps = OpenGateway(port, "secret", form => { }, parent);
                int events = 0;
                gps.OnData += (m, raw) => events++;
                Assert.True(PseudoTerminal.WaitFor(() => events > 0, 5000));
                System.Threading.Thread.Sleep(3000);
                int before = events;
                Assert.True(PseudoTerminal.WaitFor(() => { Application.DoEvents(); return events > before; }, 65000));
                Assert.Empty(boxes.Texts);
                gps.Close();
            }
        }

        [Fact]
        public void GatewayDialogAnswersEscapeFromItsFields()
        {
            using (FrmGPRSSet form = new FrmGPRSSet(null, ""))
            {
                MethodInfo keyUp = typeof(Control).GetMethod("OnKeyUp", BindingFlags.Instance | BindingFlags.NonPublic);
                keyUp.Invoke(form.Controls["k5vpKWZruA"], new object[] { new KeyEventArgs(Keys.Escape) });
                Assert.Equal(DialogResult.Cancel, form.DialogResult);
            }
        }

        [Fact]
        public void RawWindowsCEPortMovesBytesBothWays()
        {
            using (PseudoTerminal device = new PseudoTerminal())
            using (MessageBoxes boxes = new MessageBoxes())
            {
                SdkSerialPort2 comm = new SdkSerialPort2();
                comm.DeviceSetting = device.SlavePath + ",9600";
                StringBuilder received = new StringBuilder();
                comm.DataReceived += (sender, count) => received.Append(sender.ReadExisting());
                Assert.True(comm.Open());
                device.Send("$GPGGA,1*00\r\n");
                Assert.True(PseudoTerminal.WaitFor(() => received.ToString() == "$GPGGA,1*00\r\n"));
                comm.WriteLine("VERSION");
                Assert.Equal("VERSION\r\n", Encoding.ASCII.GetString(device.Receive(2000)));
                comm.Close();
                Assert.False(comm.IsOpen);
            }
        }

        [Fact]
        public void SavedBluetoothDeviceReadsBack()
        {
            BluetoothItem item = new BluetoothItem { Address = "001122AABBCC", Alias = "Rover, 2" };
            BluetoothItem back;
            Assert.True(BluetoothItem.TryParse(item.ToString(), 1.0, out back));
            Assert.Equal(item.Address, back.Address);
            Assert.Equal(item.Alias, back.Alias);
        }
    }
}
