using System;
using System.Drawing;
using System.Windows.Forms;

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

        public MainForm()
        {
            Text = "QUADATIA";
            ClientSize = new Size(480, 360);
            menuReceiver.MenuItems.AddRange(new[] { menuConnect, menuDemo, menuDisconnect });
            mainMenu.MenuItems.AddRange(new[] { menuReceiver, menuCoordSystem, menuStakePoints });
            Menu = mainMenu;
        }
    }
}
