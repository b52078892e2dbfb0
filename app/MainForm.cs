using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using QUADATIA.CommunicationLibrary;
using QUADATIA.CoordLib;
using QUADATIA.Data;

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
        private readonly string geoPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GeoPath");

        /// <summary>
        /// 当前坐标系统: the datum Coord.BLHtoxyh uses for the live position, and its ellipsoids.
        /// </summary>
        private QUADATIADatumPar activeDatum;
        private QUADATIATempPar ellipsoids;
        private string activeDatumName = "";
        private QuadatiaGps gps;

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
            positionLabel.Dock = DockStyle.Bottom;
            positionLabel.Height = 40;
            positionLabel.Text = "Datum: none";
            Controls.Add(positionLabel);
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
            if (gps.Open(this, null))
                gps.TestQUADATIAGps(this, true);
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
                Invalidate(true);
            }
        }
    }
}
