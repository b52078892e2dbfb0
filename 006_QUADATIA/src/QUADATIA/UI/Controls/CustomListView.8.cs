using System.Windows.Forms;
using System.Drawing;

namespace QUADATIA.UI.Controls
{
    public partial class CustomListView : UserControl
    {
        public void OnHScrollBlockChanged()
        {
            if (QdELExUEEg == 0) return;

            int MasterWidth = NJTX1H06Gl();
            if (MasterWidth == 0) return;

            if (af7LSGGlGh == null) af7LSGGlGh = new Bitmap(MasterWidth, FbkL408d0m);
            // The cached bitmap is only ever grown, never shrunk, so it may be larger than the
            // current bar; a smaller size keeps the old image.
            if (af7LSGGlGh.Width < MasterWidth || af7LSGGlGh.Height < FbkL408d0m)
            {
                af7LSGGlGh.Dispose();
                af7LSGGlGh = new Bitmap(MasterWidth, FbkL408d0m);
            }
            Graphics HGraph = Graphics.FromImage(af7LSGGlGh);
            HGraph.Clear(N3KstB7SmCyUGlXhkQV());

            Brush trback = new SolidBrush(Color.FromArgb(0, 0, 191));
            Brush hblock = new SolidBrush(Color.FromArgb(220, 220, 220));
            Brush hback = new SolidBrush(Color.FromArgb(240, 240, 240));

            int startX = 0, startY = 0;

            //横向滚动条块
            HGraph.FillRectangle(hback, startX + 1, startY + 1, MasterWidth - 2, (FbkL408d0m - 2) / 2);
            // The lower band starts at the midpoint and is a full FbkL408d0m - 2 tall, so it runs
            // past the bottom frame and is clipped by the bitmap edge.
            HGraph.FillRectangle(hblock, startX + 1, startY + 1 + (FbkL408d0m - 2) / 2, MasterWidth - 2, FbkL408d0m - 2);

            Pen pen = new Pen(Color.Gray);

            //绘制布局
            HGraph.DrawLine(pen, startX + 1, startY, MasterWidth - 2, startY);
            // The frame leaves the four corner pixels unpainted, so they keep the cleared
            // background color and the border looks rounded.
            HGraph.DrawLine(pen, startX + 1, startY + FbkL408d0m - 1, MasterWidth - 2, startY + FbkL408d0m - 1);
            HGraph.DrawLine(pen, startX, startY + 1, startX, startY + FbkL408d0m - 2);
            HGraph.DrawLine(pen, MasterWidth - 1, startY + 1, MasterWidth - 1, startY + FbkL408d0m - 2);

            hblock.Dispose();
            hback.Dispose();
            pen.Dispose();
            trback.Dispose();
            HGraph.Dispose();
        }

        public void OnVScrollBlockChanged()
        {
            int MasterHeight = QjtXN8FrUf();
            if (MasterHeight == 0) return;

            // When EqTLgANQHI is below PkoXMB96LG(), the flag is cleared and the cached vertical
            // bitmap is left untouched.
            if (EqTLgANQHI < PkoXMB96LG())
            {
                iYdLaXTWnv = false;
                return;
            }
            iYdLaXTWnv = true;

            if (x0DLMNe3Cw == null) x0DLMNe3Cw = new Bitmap(FbkL408d0m, MasterHeight);
            // The image is reallocated only when too small in either dimension, for example width
            // 17 against a wanted 18.
            if (x0DLMNe3Cw.Width < FbkL408d0m || x0DLMNe3Cw.Height < MasterHeight)
            {
                x0DLMNe3Cw.Dispose();
                x0DLMNe3Cw = new Bitmap(FbkL408d0m, MasterHeight);
            }

            Brush vblock = new SolidBrush(Color.FromArgb(220, 220, 220));
            Brush vback = new SolidBrush(Color.FromArgb(240, 240, 240));
            Graphics VGraph = Graphics.FromImage(x0DLMNe3Cw);
            VGraph.Clear(N3KstB7SmCyUGlXhkQV());
            Brush hblock = new SolidBrush(ObhL91xHUT);

            int startX = 0, startY = 0;
            Pen pen = new Pen(Color.Gray);

            //纵向滚动条块
            VGraph.FillRectangle(vback, startX + 1, startY + 1, (FbkL408d0m - 2) / 2, MasterHeight - 2);
            // With odd inner widths the two halves together cover one pixel less, e.g. FbkL408d0m
            // 17 gives halves of 7 and 7 inside 15.
            VGraph.FillRectangle(vblock, startX + 1 + (FbkL408d0m - 2) / 2, startY + 1, (FbkL408d0m - 2) / 2, MasterHeight - 2);

            //绘制布局
            VGraph.DrawLine(pen, startX + 1, startY, startX + FbkL408d0m - 2, startY); //顶横线
            // The bottom frame sits at MasterHeight - 2, one pixel above the bitmap's last row.
            VGraph.DrawLine(pen, startX + 1, startY + MasterHeight - 2, startX + FbkL408d0m - 2, startY + MasterHeight - 2); //底横线
            VGraph.DrawLine(pen, startX, startY + 1, startX, startY + MasterHeight - 3); //左竖线
            VGraph.DrawLine(pen, startX + FbkL408d0m - 1, startY + 1, startX + FbkL408d0m - 1, startY + MasterHeight - 3);

            vblock.Dispose();
            vback.Dispose();
            pen.Dispose();
            hblock.Dispose();
            VGraph.Dispose();
        }

        /// <summary>
        /// Left empty, so a change to the triangles triggers no repaint here.
        /// </summary>
        public void OnTrianglesChanged()
        {
        }
    }
}
