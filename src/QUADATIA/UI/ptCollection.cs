/*
 * Pairs a name with a point, plus a point list and a flag that no constructor sets; the first two
 * constructors name each instance from a shared static counter.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace QUADATIA.UI
{
    /// <summary>
    /// ptCollection
    /// </summary>
    public class ptCollection
    {
        /// <summary>
        /// Post-incremented by each unnamed construction, so the first one gets name "0", the next
        /// "1", and so on.
        /// </summary>
        private static int dd = 0;
        public string name;
        public Point pt;
        public List<Point> ptList;
        public bool isDrawDone;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ptCollection()
        {
            name = dd++.ToString();
            pt = new Point();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="p">PT点坐标</param>
        public ptCollection(Point p)
        {
            name = dd++.ToString();
            pt = p;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="n">name</param>
        /// <param name="p">pt</param>
        public ptCollection(string n, Point p)
        {
            name = n;
            pt = p;
        }
    }
}
