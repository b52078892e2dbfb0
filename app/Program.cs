using System;
using System.Windows.Forms;
using QUADATIA.CoordLib;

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
            // The datum expiry check compares with today's date.
            Coord.Now_Year = DateTime.Today.Year;
            Coord.Now_Month = DateTime.Today.Month;
            Coord.Now_Day = DateTime.Today.Day;
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
