using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using QUADATIA.CommunicationLibrary;
using QUADATIA.CoordLib;
using QUADATIA.Data;
using QUADATIA.UI.Controls;

namespace QUADATIA.App
{
    /// <summary>
    /// Main window: the receiver, coordinate-system and stake-point menus and the live display.
    /// </summary>
    public class MainForm : Form
    {
        private readonly MainMenu mainMenu = new MainMenu();
        private readonly MenuItem menuReceiver = new MenuItem("Receiver");
        private readonly MenuItem menuConnect = new MenuItem("Connect");
        private readonly MenuItem menuDemo = new MenuItem("Demo");
        private readonly MenuItem menuDisconnect = new MenuItem("Disconnect");
        private readonly MenuItem menuCoordSystem = new MenuItem("Coordinate system");
        private readonly MenuItem menuDatum = new MenuItem("Datum...");
        private readonly MenuItem menuStakePoints = new MenuItem("Stake points");
        private readonly MenuItem menuOpenStakePoints = new MenuItem("Open...");
        private readonly StakePointCollection stakePoints = new StakePointCollection();
        private readonly Label positionLabel = new Label();
        private readonly ctlSatInViewIndicator satellites = new ctlSatInViewIndicator();
        private readonly ctlSolutionTypeIndicator solution = new ctlSolutionTypeIndicator();
        private readonly QUADATIAMapCE map = new QUADATIAMapCE();
        private readonly string geoPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GeoPath");

        /// <summary>
        /// 当前坐标系统: the datum Coord.BLHtoxyh uses for the live position, and its ellipsoids.
        /// </summary>
        private QUADATIADatumPar activeDatum;
        private QUADATIATempPar ellipsoids;
        private string activeDatumName = "";
        private QuadatiaGps gps;

        /// <summary>
        /// The last position on the grid of the active datum (north, east), for the map cursor.
        /// </summary>
        private bool hasGridPosition;
        private double gridNorth, gridEast;

        /// <summary>
        /// Where Receiver > Demo starts (radians, metres).
        /// </summary>
        private const double DemoB = 30 * Math.PI / 180, DemoL = 114 * Math.PI / 180, DemoH = 50;

        public MainForm()
        {
            Text = "QUADATIA";
            ClientSize = new Size(480, 360);
            menuReceiver.MenuItems.AddRange(new[] { menuConnect, menuDemo, menuDisconnect });
            mainMenu.MenuItems.AddRange(new[] { menuReceiver, menuCoordSystem, menuStakePoints });
            menuStakePoints.MenuItems.Add(menuOpenStakePoints);
            menuCoordSystem.MenuItems.Add(menuDatum);
            Menu = mainMenu;
            menuOpenStakePoints.Click += menuOpenStakePoints_Click;
            menuDatum.Click += menuDatum_Click;
            menuConnect.Click += menuConnect_Click;
            menuDemo.Click += menuDemo_Click;
            menuDisconnect.Click += menuDisconnect_Click;
            positionLabel.Dock = DockStyle.Bottom;
            positionLabel.Height = 40;
            positionLabel.Text = "Datum: none";
            satellites.Location = new Point(4, 4);
            satellites.Size = new Size(90, 26);
            solution.Location = new Point(100, 4);
            solution.Size = new Size(110, 26);
            map.Location = new Point(0, 34);
            map.Size = new Size(ClientSize.Width, ClientSize.Height - 34 - positionLabel.Height);
            map.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            map.DrawBackground += stakePoints.Draw;
            map.DrawCurrentCursor += map_DrawCurrentCursor;
            Controls.AddRange(new Control[] { satellites, solution, map, positionLabel });
        }

        /// <summary>
        /// Demo mode of the receiver object (a V8 when none was connected): a moving fixed
        /// position, satellites and DOP, shown as a receiver's data is.
        /// </summary>
        private void menuDemo_Click(object sender, EventArgs e)
        {
            if (gps == null)
                gps = QuadatiaGpsFactory.FromGpsType(GpsCfg.QUADATIA_Type.V8, GpsCfg.CommType.Serial);
            Listen();
            gps.RunDemo(null, DemoB, DemoL, DemoH);
        }

        private void menuDisconnect_Click(object sender, EventArgs e)
        {
            if (gps == null)
                return;
            if (gps.IsDemo)
                gps.StopDemo();
            gps.Close();
        }

        /// <summary>
        /// Direct mode: the data arrive on the link's thread through OnData (no window message).
        /// </summary>
        private void Listen()
        {
            gps.IsMessageMode = false;
            gps.OnData -= gps_OnData;
            gps.OnData += gps_OnData;
        }

        private void gps_OnData(GpsData m, byte[] raw)
        {
            if (!m.Position.GetNew)
                return;
            GpsPoint point = (GpsPoint)m.Position.Data.Clone();
            int inView = m.Ephemeris.Data.Count;
            double pdop = m.Pdop.Data;
            try
            {
                BeginInvoke(new MethodInvoker(() => ShowPosition(point, inView, pdop)));
            }
            catch (InvalidOperationException)
            {
                // The window is closing.
            }
        }

        /// <summary>
        /// The indicators, the B/L/H and grid label and the map cursor for one position.
        /// </summary>
        private void ShowPosition(GpsPoint point, int inView, double pdop)
        {
            satellites.SatInCommon = point.SharedNum;
            satellites.SatInView = inView;
            satellites.PDOP = pdop;
            solution.SolutionTypeLevel = (int)point.PositionType;
            satellites.Invalidate();
            solution.Invalidate();
            string text = string.Format("B {0:F8}°  L {1:F8}°  H {2:F3} m", point.Blh84.B * 180 / Math.PI,
                point.Blh84.L * 180 / Math.PI, point.Blh84.H);
            if (activeDatum != null)
            {
                double x = 0, y = 0, h = 0;
                Coord.BLHtoxyh(activeDatum, ellipsoids, point.Blh84.B, point.Blh84.L, point.Blh84.H, ref x, ref y, ref h);
                text += string.Format("\nx {0:F3}  y {1:F3}  h {2:F3} ({3})", x, y, h, activeDatumName);
                gridNorth = x;
                gridEast = y;
                hasGridPosition = true;
                // The view follows the position when it leaves the map.
                if (gridEast < map.DScreenSurveyLeft || gridEast > map.DScreenSurveyRight
                    || gridNorth > map.DScreenSurveyTop || gridNorth < map.DScreenSurveyBottom)
                    map.AutoFit(gridEast + 50, gridEast - 50, gridNorth + 50, gridNorth - 50);
                map.Invalidate();
            }
            positionLabel.Text = text;
        }

        private void map_DrawCurrentCursor(Graphics g, ScreenPointConvertor convertor)
        {
            if (hasGridPosition)
                QUADATIAMapCE.DefaultDrawCurrentCursor(gridEast, gridNorth, 0, Color.Red, g, convertor, CursorStyles.Arrow, map);
        }

        /// <summary>
        /// Edits the datums in GeoPath; the one shown when OK is pressed becomes the active datum.
        /// </summary>
        private void menuDatum_Click(object sender, EventArgs e)
        {
            using (Form dialog = new Form())
            {
                QUADATIA.CoordSetCE.CoordSetCE editor = new QUADATIA.CoordSetCE.CoordSetCE();
                editor.SysPath = geoPath;
                editor.GeoPath = geoPath;
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
                dialog.Text = "Coordinate system";
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialog.ClientSize = new Size(editor.Width, editor.Height + 32);
                ok.Location = new Point(editor.Width - 164, editor.Height + 4);
                cancel.Location = new Point(editor.Width - 82, editor.Height + 4);
                dialog.Controls.AddRange(new Control[] { editor, ok, cancel });
                dialog.AcceptButton = ok;
                dialog.CancelButton = cancel;
                editor.InitControl();
                if (activeDatumName != "")
                    editor.LoadDatum(activeDatumName);
                if (dialog.ShowDialog(this) == DialogResult.OK && editor.EnterValue())
                {
                    activeDatum = editor.datumPar;
                    ellipsoids = editor.tempPar;
                    activeDatumName = editor.DatumName;
                    positionLabel.Text = "Datum: " + activeDatumName;
                }
            }
        }

        /// <summary>
        /// The connection dialog builds the receiver; its link is opened and the receiver checked.
        /// </summary>
        private void menuConnect_Click(object sender, EventArgs e)
        {
            QuadatiaGps newGps = QuadatiaGpsFactory.CreateByForm(this, null);
            if (newGps == null)
                return;
            gps = newGps;
            gps.IsMessageMode = false;
            // The receiver's data are shown only once its check (registration included) passes.
            if (gps.Open(this, null) && gps.TestQUADATIAGps(this, true))
                Listen();
        }

        private void menuOpenStakePoints_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "Stake points (*." + stakePoints.ExtName + ")|*." + stakePoints.ExtName + "|All files (*.*)|*.*";
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                stakePoints.FileName = dialog.FileName;
                if (!stakePoints.LoadFile())
                    MessageBox.Show(this, "Not a stake-point file: " + dialog.FileName, Text);
                FitStakePoints();
                Invalidate(true);
            }
        }

        /// <summary>
        /// The map shows all stake points (east to the right, north up), with a margin.
        /// </summary>
        private void FitStakePoints()
        {
            double minN = double.MaxValue, maxN = double.MinValue, minE = double.MaxValue, maxE = double.MinValue;
            foreach (BrabeRo.Data.TSStakePoint point in stakePoints)
            {
                minN = Math.Min(minN, point.Xyh.x);
                maxN = Math.Max(maxN, point.Xyh.x);
                minE = Math.Min(minE, point.Xyh.y);
                maxE = Math.Max(maxE, point.Xyh.y);
            }
            if (minN > maxN)
                map.InvalidBackground();
            else
                map.AutoFit(maxE + 10, minE - 10, maxN + 10, minN - 10);
        }
    }
}
