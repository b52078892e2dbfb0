/*
 * Holds one histogram point as a public pair of double coordinates, X and Y, which the default
 * constructor sets to zero.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace QUADATIA.UI.Controls
{
    public class HistogramItem
    {
        public double X;
        public double Y;

        public HistogramItem()
        {
            X = 0;
            Y = 0;
        }

        public HistogramItem(double x, double y)
        {
            X = x;
            Y = y;
        }
    }
}
