using System;
using System.Configuration;
using System.Windows.Forms;
using QUADATIA.CommunicationLibrary;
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
            // The serial link kind comes from the config file; without the entry the library's
            // default stays.
            string serialPortType = ConfigurationManager.AppSettings["SerialPortType"];
            if (serialPortType != null)
                CommLibGlobal.SerialPortType = (SerialPortType)Enum.Parse(typeof(SerialPortType), serialPortType);
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
