using System;
using System.Windows.Forms;

namespace QUADATIA.App
{
    /// <summary>
    /// The program's start: reads the settings the library needs, then shows the main window.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
