/*
 * Draws the scroll bar thumb images into bitmaps cached in fields, so they can be reused between
 * calls. The horizontal and vertical methods follow the same steps: read the thumb length and
 * scrollbarWidth, replace the cached bitmap only when it is too small, clear it to a dark gray,
 * fill two light bands split at the middle of the thumb's thickness, then frame it with gray
 * lines. The vertical method also sets m_isShowVScroller from whether the content is taller than
 * the view. OnTrianglesChanged has an empty body.
 */
using System.Windows.Forms;
using System.Drawing;

namespace QUADATIA.UI.Controls
{
    public partial class CustomListView : UserControl
    {
        public void OnHScrollBlockChanged()
        {
            // With zero content width the method returns before drawing, so the cached horizontal
            // image keeps whatever it last held.
            if (contentWidth == 0) return;

            int MasterWidth = HorizontalThumbLength;
            if (MasterWidth == 0) return;

            if (m_HScrollerBK == null) m_HScrollerBK = new Bitmap(MasterWidth, scrollbarWidth);
            // The bitmap is replaced only when it is smaller in either dimension. A shrinking
            // thumb reuses the larger bitmap, and the extra area is cleared but not framed. For
            // example, going from 80 to 50 wide leaves columns 50 to 79 dark gray.
            if (m_HScrollerBK.Width < MasterWidth || m_HScrollerBK.Height < scrollbarWidth)
            {
                m_HScrollerBK.Dispose();
                m_HScrollerBK = new Bitmap(MasterWidth, scrollbarWidth);
            }
            Graphics HGraph = Graphics.FromImage(m_HScrollerBK);
            HGraph.Clear(GetDarkGray());

            Brush trback = new SolidBrush(Color.FromArgb(0, 0, 191));
            Brush hblock = new SolidBrush(Color.FromArgb(220, 220, 220));
            Brush hback = new SolidBrush(Color.FromArgb(240, 240, 240));

            int startX = 0, startY = 0;

            //横向滚动条块
            HGraph.FillRectangle(hback, startX + 1, startY + 1, MasterWidth - 2, (scrollbarWidth - 2) / 2);
            // The lower band starts at the midpoint and is a full scrollbarWidth - 2 tall, so it runs
            // past the bottom frame and is clipped by the bitmap edge.
            HGraph.FillRectangle(hblock, startX + 1, startY + 1 + (scrollbarWidth - 2) / 2, MasterWidth - 2, scrollbarWidth - 2);

            Pen pen = new Pen(Color.Gray);

            //绘制布局
            HGraph.DrawLine(pen, startX + 1, startY, MasterWidth - 2, startY);
            // The frame lines stop one pixel short of each end, so the four corner pixels keep the
            // dark gray clear color.
            HGraph.DrawLine(pen, startX + 1, startY + scrollbarWidth - 1, MasterWidth - 2, startY + scrollbarWidth - 1);
            HGraph.DrawLine(pen, startX, startY + 1, startX, startY + scrollbarWidth - 2);
            HGraph.DrawLine(pen, MasterWidth - 1, startY + 1, MasterWidth - 1, startY + scrollbarWidth - 2);

            hblock.Dispose();
            hback.Dispose();
            pen.Dispose();
            trback.Dispose();
            HGraph.Dispose();
        }

        public void OnVScrollBlockChanged()
        {
            int MasterHeight = VerticalThumbLength;
            // A zero thumb length returns before the visibility flag is set, so m_isShowVScroller
            // keeps its previous value.
            if (MasterHeight == 0) return;

            // When contentHeight is below ViewHeight, the flag is cleared and the cached vertical
            // bitmap is left untouched.
            if (contentHeight < ViewHeight)
            {
                m_isShowVScroller = false;
                return;
            }
            m_isShowVScroller = true;

            if (m_VScrollerBK == null) m_VScrollerBK = new Bitmap(scrollbarWidth, MasterHeight);
            // This uses the same grow-only reuse rule as the horizontal bitmap: a bitmap at least
            // as large in both dimensions is redrawn in place.
            if (m_VScrollerBK.Width < scrollbarWidth || m_VScrollerBK.Height < MasterHeight)
            {
                m_VScrollerBK.Dispose();
                m_VScrollerBK = new Bitmap(scrollbarWidth, MasterHeight);
            }

            Brush vblock = new SolidBrush(Color.FromArgb(220, 220, 220));
            Brush vback = new SolidBrush(Color.FromArgb(240, 240, 240));
            Graphics VGraph = Graphics.FromImage(m_VScrollerBK);
            VGraph.Clear(GetDarkGray());
            Brush hblock = new SolidBrush(thumbLineColor);

            int startX = 0, startY = 0;
            Pen pen = new Pen(Color.Gray);

            //纵向滚动条块
            VGraph.FillRectangle(vback, startX + 1, startY + 1, (scrollbarWidth - 2) / 2, MasterHeight - 2);
            // With odd inner widths the two halves together cover one pixel less, e.g. scrollbarWidth
            // 17 gives halves of 7 and 7 inside 15.
            VGraph.FillRectangle(vblock, startX + 1 + (scrollbarWidth - 2) / 2, startY + 1, (scrollbarWidth - 2) / 2, MasterHeight - 2);

            //绘制布局
            VGraph.DrawLine(pen, startX + 1, startY, startX + scrollbarWidth - 2, startY); //顶横线
            // The bottom frame sits on row MasterHeight - 2 and the side lines end at MasterHeight
            // - 3. The last row therefore keeps the clear color.
            VGraph.DrawLine(pen, startX + 1, startY + MasterHeight - 2, startX + scrollbarWidth - 2, startY + MasterHeight - 2); //底横线
            VGraph.DrawLine(pen, startX, startY + 1, startX, startY + MasterHeight - 3); //左竖线
            VGraph.DrawLine(pen, startX + scrollbarWidth - 1, startY + 1, startX + scrollbarWidth - 1, startY + MasterHeight - 3);

            vblock.Dispose();
            vback.Dispose();
            pen.Dispose();
            hblock.Dispose();
            VGraph.Dispose();
        }

        /// <summary>
        /// Calling this has no effect.
        /// </summary>
        public void OnTrianglesChanged()
        {
        }
    }
}
