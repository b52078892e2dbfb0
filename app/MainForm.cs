using System;
using System.Drawing;
using System.Windows.Forms;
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
        private readonly MenuItem menuStakePoints = new MenuItem("Stake points");
        private readonly MenuItem menuOpenStakePoints = new MenuItem("Open...");
        private readonly StakePointCollection stakePoints = new StakePointCollection();

        public MainForm()
        {
            Text = "QUADATIA";
            ClientSize = new Size(480, 360);
            menuReceiver.MenuItems.AddRange(new[] { menuConnect, menuDemo, menuDisconnect });
            mainMenu.MenuItems.AddRange(new[] { menuReceiver, menuCoordSystem, menuStakePoints });
            menuStakePoints.MenuItems.Add(menuOpenStakePoints);
            Menu = mainMenu;
            menuOpenStakePoints.Click += menuOpenStakePoints_Click;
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
