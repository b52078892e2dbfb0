/*
 * Holds one point's x, y and h values with a string identifier, all publicly writable.
 */
namespace QUADATIA.UI.Controls
{
    public class RCPoint
    {
        public double x;
        public double y;
        public double h;
        public string ID;
        public RCPoint(string ID, double tx, double ty, double th)
        {
this.ID = ID; h = th;y = ty;x = tx;
        }
    }
}
