/*
 * Draws three offscreen bitmaps for the list control: the body holding every row, the header
 * strip, and a strip holding only the selected rows in highlight colours. Each method first
 * returns early on an empty size. It then reuses its bitmap if it is big enough, or replaces it.
 * It draws with pens and brushes it creates and disposes itself. The methods share contentWidth,
 * rowHeight, columns and items. OnContentChanged rebuilds m_rowOffsets and may enlarge
 * contentHeight, which OnSelectItemsChanged then uses as the end of its vertical grid lines.
 * OnTitleChanged rebuilds columnRights.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUADATIA.UI.Controls
{
    /// <summary>
    /// listView自定义控件
    /// </summary>
    public partial class CustomListView : UserControl
    {
        #region 触发事件

        /// <summary>
        /// 控件内容变化事件
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void OnContentChanged()
        {
            #region 变量声明

            /// <summary>
            /// 同屏可容纳行数
            /// </summary>
            int count = 0;

            /// <summary>
            /// 需要绘制的行数
            /// </summary>
            int rowCount = 0;

            /// <summary>
            /// 内容面用于绘制表格边框的笔
            /// </summary>
            Pen p = null;

            /// <summary>
            /// 内容面Graphics
            /// </summary>
            Graphics g = null;

            /// <summary>
            /// 绘图x坐标
            /// </summary>
            int x = 0;

            /// <summary>
            /// 绘图y坐标
            /// </summary>
            int y = 0;

            /// <summary>
            /// 行数
            /// </summary>
            int number = 0;

            /// <summary>
            /// 列数
            /// </summary>
            int number1 = 0;

            /// <summary>
            /// 网格线终点坐标
            /// </summary>
            int end = 0;

            /// <summary>
            /// 临时刷
            /// </summary>
            Brush b = null;

            /// <summary>
            /// 内容面绘制文本的Brush
            /// </summary>
            Brush brush = null;

            /// <summary>
            /// 绘制区域RectangleF
            /// </summary>
            RectangleF rectF = new RectangleF(0, 0, 0, 0);

            #endregion

            #region 整体逻辑

            // A zero-width Bitmap cannot be created, so nothing is drawn and the old bitmap is
            // left as it is.
            if (contentWidth == 0)
            {
                return;
            }

            // Rows that fit below the header and above the scrollbar, less 2 for the border, plus
            // one partly visible row. For example, Height 200, headerHeight 20, scrollbarWidth 17
            // and rowHeight 20 give 161 / 20 = 8, plus 1 = 9.
            count = (this.Height - 2 - headerHeight - scrollbarWidth) / rowHeight + 1;
            // Empty filler rows are counted so the grid fills the visible area; 3 items with count
            // 9 still draw 9 rows of lines.
            rowCount = items.Count > count ? items.Count : count;

            // contentHeight is only ever raised here, never lowered.
            if (contentHeight < rowCount * rowHeight)
            {
                contentHeight = rowCount * rowHeight;
            }

            // The bitmap is kept while it is at least as large as the content in both dimensions,
            // so it can be larger than contentWidth × contentHeight.
            if (m_contentBack == null)
            {
                m_contentBack = new Bitmap(contentWidth, contentHeight);
            }
            else if (m_contentBack.Width < contentWidth || m_contentBack.Height < contentHeight)
            {
                m_contentBack.Dispose();
                m_contentBack = null;
                // The old bitmap is disposed and the field set to null before the half-second
                // pause and the new allocation.
                System.Threading.Thread.Sleep(500);
                try
                {
                    m_contentBack = new Bitmap(contentWidth, contentHeight);
                }
                catch (OutOfMemoryException)
                {
                    // On failure the method returns with m_contentBack still null, so the next
                    // call allocates again through the first branch.
                    System.Threading.Thread.Sleep(500);
                    MessageBox.Show("Out of memory");
                    return;
                }
            }

            p = new Pen(Color.LightGray);
            g = Graphics.FromImage(m_contentBack);
            // Row offsets are rebuilt from scratch below, one entry per item.
            m_rowOffsets.Clear();

            y = 0;
            x = 0;
            b = new SolidBrush(this.BackColor);
            // Fills the whole bitmap rather than just the content size, clearing pixels left from
            // a larger earlier drawing.
            g.FillRectangle(b, x, y, m_contentBack.Width, m_contentBack.Height);
            b.Dispose();

            if (GridLine)
            {
                end = m_contentBack.Width;
                // rowCount + 1 lines close the bottom of the last row; 9 rows give lines at y = 0,
                // 20, …, 180.
                for (number = 0; number < rowCount + 1; number++)
                {
                    g.DrawLine(p, x, y, end, y);
                    y += rowHeight;
                }

                y = 0;
                end = m_contentBack.Height;
                // Vertical lines sit at cumulative column right edges measured from 0, not from
                // contentLeft.
                for (number1 = 0; number1 < columns.Count; number1++)
                {
                    x += columns[number1].Width;
                    g.DrawLine(p, x, y, x, end);
                }
            }

            // Text is inset 1 px from contentLeft and 4 px from the top of each row.
            x = contentLeft + 1;
            y = 4;
            brush = new SolidBrush(Color.Black);
            for (number = 0; number < items.Count; number++)
            {
                for (number1 = 0; number1 < columns.Count; number1++)
                {
                    // Columns 3 px wide or narrower get no text but still advance x.
                    if (columns[number1].Width > 3)
                    {
                        rectF = new RectangleF(x, y, columns[number1].Width - 3, rowHeight - 3 > 0 ? rowHeight - 3 : 0);
                        // Every item needs a subitem for each column index, or this lookup fails.
                        g.DrawString(items[number].SubItems[number1].Text, this.Font, brush, rectF);
                    }

                    x += columns[number1].Width;
                }

                // Stores each item's row top, so the entries are 0, rowHeight, 2 × rowHeight, and
                // so on; filler rows get no entry.
                m_rowOffsets.Add(y - 4);
                x = contentLeft + 1;
                y += rowHeight;
            }

            brush.Dispose();
            p.Dispose();
            g.Dispose();

            #endregion
        }

        /// <summary>
        /// 表头变化事件
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void OnTitleChanged()
        {
            #region 变量声明

            /// <summary>
            /// 表头Graphics
            /// </summary>
            Graphics g = null;

            /// <summary>
            /// 表头文本Brush
            /// </summary>
            Brush brush = null;

            /// <summary>
            /// 表头边框笔
            /// </summary>
            Pen p = null;

            /// <summary>
            /// 表头背景Brush
            /// </summary>
            Brush b = null;

            /// <summary>
            /// 绘制区域RectangleF
            /// </summary>
            RectangleF rectF = new RectangleF(0, 0, 0, 0);

            /// <summary>
            /// 绘图x坐标
            /// </summary>
            int x = 0;

            /// <summary>
            /// 绘图y坐标
            /// </summary>
            int y = 0;

            /// <summary>
            /// 表头高度
            /// </summary>
            int height = 0;

            /// <summary>
            /// 列数
            /// </summary>
            int number1 = 0;

            #endregion

            #region 整体逻辑

            if (contentWidth <= 0)
            {
                return;
            }

            if (headerImage == null)
            {
                // The header bitmap is sized by rowHeight, not headerHeight.
                headerImage = new Bitmap(contentWidth, rowHeight);
            }

            if (headerImage.Width < contentWidth || headerImage.Height < rowHeight)
            {
                headerImage.Dispose();
                headerImage = new Bitmap(contentWidth, rowHeight);
            }

            // Column edges are rebuilt from scratch, one entry per column.
            columnRights.Clear();
            g = Graphics.FromImage(headerImage);
            brush = new SolidBrush(Color.Black);
            p = new Pen(gridLineColor);
            b = new SolidBrush(headerBackColor);

            x = 0;
            y = 0;
            height = rowHeight;
            g.FillRectangle(b, x, y, contentWidth, height);

            for (number1 = 0; number1 < columns.Count; number1++)
            {
                if (columns[number1].Width > 3)
                {
                    // The rectangle height is height - 1 so its bottom edge stays inside the
                    // bitmap; the text is inset 2 px.
                    g.DrawRectangle(p, x, y, columns[number1].Width, height - 1);
                    rectF = new RectangleF(x + 2, y + 2, columns[number1].Width - 3, height - 3 > 0 ? height - 3 : 0);
                    g.DrawString(columns[number1].Text, this.Font, brush, rectF);
                }

                x += columns[number1].Width;
                // Narrow columns still add an edge. Widths 80, 2 and 120 give 80, 82 and 202, and
                // the middle column gets no border or text.
                columnRights.Add(x);
            }

            // Lines across the content span at the top and at contentTop - 2.
            g.DrawLine(p, contentLeft, 0, contentWidth + contentLeft, 0);
            g.DrawLine(p, contentLeft, contentTop - 2, contentWidth + contentLeft, contentTop - 2);

            brush.Dispose();
            p.Dispose();
            b.Dispose();
            g.Dispose();

            #endregion
        }

        /// <summary>
        /// 选中项变化事件
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void OnSelectItemsChanged(object sender, EventArgs e)
        {
            #region 变量声明

            /// <summary>
            /// 选中行Bitmap高度
            /// </summary>
            int height = 0;

            /// <summary>
            /// 选中行背景Brush
            /// </summary>
            Brush b = null;

            /// <summary>
            /// 选中行网格线笔
            /// </summary>
            Pen p = null;

            /// <summary>
            /// 选中行文本Brush
            /// </summary>
            Brush brush = null;

            /// <summary>
            /// 选中行Graphics
            /// </summary>
            Graphics g = null;

            /// <summary>
            /// 绘图x坐标
            /// </summary>
            int x = 0;

            /// <summary>
            /// 绘图y坐标
            /// </summary>
            int y = 0;

            /// <summary>
            /// 行数
            /// </summary>
            int number = 0;

            /// <summary>
            /// 列数
            /// </summary>
            int number1 = 0;

            /// <summary>
            /// 绘制区域RectangleF
            /// </summary>
            RectangleF rectF = new RectangleF(0, 0, 0, 0);

            #endregion

            #region 整体逻辑

            if (contentWidth == 0 || contentHeight == 0)
            {
                return;
            }

            // With nothing selected the selection bitmap is left unchanged.
            if (SelectRowIndexList.Count == 0)
            {
                return;
            }

            // Only the last selected index is compared with items.Count. If it is past the end,
            // nothing is drawn.
            if (SelectRowIndexList[SelectRowIndexList.Count - 1] >= items.Count)
            {
                return;
            }

            // Selected rows are stacked one after another whatever their positions in the list.
            // Three selections with rowHeight 20 need a height of 60.
            height = SelectRowIndexList.Count * rowHeight;

            if (m_selectedContentColumnBK == null)
            {
                m_selectedContentColumnBK = new Bitmap(contentWidth, height);
            }

            if (m_selectedContentColumnBK.Width < contentWidth || m_selectedContentColumnBK.Height < height)
            {
                m_selectedContentColumnBK.Dispose();
                m_selectedContentColumnBK = new Bitmap(contentWidth, height);
            }

            b = new SolidBrush(SystemColors.Highlight);
            p = new Pen(Color.LightGray);
            brush = new SolidBrush(SystemColors.HighlightText);
            g = Graphics.FromImage(m_selectedContentColumnBK);

            g.FillRectangle(b, 0, 0, m_selectedContentColumnBK.Width, m_selectedContentColumnBK.Height);

            y = 0;
            x = 0;
            if (GridLine)
            {
                // Lines are drawn at the bottom of each selected row, starting at rowHeight, so no
                // line is drawn at y = 0.
                for (number = 0; number < SelectRowIndexList.Count; number++)
                {
                    y += rowHeight;
                    g.DrawLine(p, x, y, contentWidth, y);
                }

                y = 0;
                for (number1 = 0; number1 < columns.Count; number1++)
                {
                    x += columns[number1].Width;
                    // Vertical lines run to contentHeight, which can exceed this bitmap; GDI+
                    // clips them to the image.
                    g.DrawLine(p, x, y, x, contentHeight);
                }
            }

            x = contentLeft + 1;
            // Text here starts 3 px down, against 4 px in the body. Rows are drawn in the order of
            // SelectRowIndexList.
            y = 3;
            foreach (int index in SelectRowIndexList)
            {
                for (number1 = 0; number1 < columns.Count; number1++)
                {
                    if (columns[number1].Width > 3)
                    {
                        rectF = new RectangleF(x, y, columns[number1].Width - 3, rowHeight - 3 > 0 ? rowHeight - 3 : 0);
                        // The text comes from the item at the selected index, not from the stacked
                        // position in the strip.
                        g.DrawString(items[index].SubItems[number1].Text, this.Font, brush, rectF);
                    }

                    x += columns[number1].Width;
                }

                x = contentLeft + 1;
                y += rowHeight;
            }

            b.Dispose();
            p.Dispose();
            brush.Dispose();
            g.Dispose();

            #endregion
        }

        #endregion
    }
}
