/*
 * Turns mouse points into row and column indices, draws selected cells and the scroll-bar
 * surround, and snaps a vertical scroll position to a row start. Points become content coordinates
 * by adding the scroll distance, Math.Abs(m_drawStartY - contentTop) or the X equivalent, to the
 * offset from contentTop or contentLeft. Columns are located by adding up widths. All members
 * share the control's columns, items, rowHeight, layout fields and selection lists.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
namespace QUADATIA.UI.Controls
{
    public partial class CustomListView : UserControl
    {
        #region Handle repaint
        /// <summary>
        /// 绘制选中行
        /// </summary>
        /// <param name="g"></param>
        /// <param name="skipLeftLine">不绘制左边线</param>
        /// <param name="columnIndex">绘制的第几列</param>
        private void SelectRowPaint(Graphics g, bool skipLeftLine, int columnIndex, int rowIndex)
        {
            // Top is fixed at 2, so the rectangle sits relative to the row's own origin, inset 2
            // px from the column start and shortened so the 2 px pens stay inside the cell.
            Rectangle rectangle = new Rectangle(GetColumnsStartX(columnIndex, columns) + 2, 2, columns[columnIndex].Width - 2, rowHeight - 4);
            Pen pen = new Pen(selectRowColor, 2f);
            Pen penBorder = new Pen(selectRowBorderColor, 2f);
            int left = rectangle.Left;
            int top = rectangle.Top;
            int right = rectangle.Width + left;
            int bottom = rectangle.Bottom + top;
            // Left and top edges use selectRowColor; right and bottom edges use
            // selectRowBorderColor.
            if (!skipLeftLine)
            {
                g.DrawLine(pen, left, top, left, bottom);
            }
            g.DrawLine(penBorder, right, bottom, right, top);
            g.DrawLine(penBorder, right, bottom, left, bottom);
            g.DrawLine(pen, left, top, right, top);
            pen.Dispose();
            penBorder.Dispose();
        }


        /// <summary>
        /// Returns the sum of the widths before columnIndex, which is that column's left edge. For
        /// widths 50, 80 and 60, index 2 gives 130 and index 0 gives 0.
        /// </summary>
        public static int GetColumnsStartX(int columnIndex, List<subItem> _columns)
        {
            int columnsStartX = 0;
            for (int i = 0; i < columnIndex; i++)
            {
                columnsStartX += _columns[i].Width;
            }
            return columnsStartX;
        }
        /// <summary>
        /// Includes columnIndex itself, so it returns that column's right edge. For widths 50, 80
        /// and 60, index 1 gives 130, and index -1 gives 0.
        /// </summary>
        public static int GetColumnsWidth(int columnIndex, List<subItem> _columns)
        {
            int columnsWidth = 0;
            for (int i = 0; i < (columnIndex + 1); i++)
            {
                columnsWidth += _columns[i].Width;
            }
            return columnsWidth;
        }

        private void FillIndex(Point p)
        {
            if (columns == null)
            {
                return;
            }
            if (columns.Count < 1)
            {
                return;
            }

            // r is the point's y in content space, counted from the top of the first row.
            int r = Math.Abs(m_drawStartY - contentTop) + p.Y - contentTop;
            // Points at or above contentTop, or past the last row's bottom, clear the row
            // selection.
            if (p.Y <= contentTop || r > items.Count * rowHeight)
            {
                SelectRowIndex = -1;
            }
            else
            {
                // With rowHeight 20, r = 1..20 gives row 0, and r = 45 gives 2 - 1 + 1 = 2. An
                // exact multiple such as 40 gives 1, so a boundary pixel belongs to the upper row.
                SelectRowIndex = r / rowHeight - 1 + (r % rowHeight > 0 ? 1 : 0);
            }

            int k = p.X + Math.Abs(m_drawStartX - contentLeft) - contentLeft;
            // An x beyond the total column width, or left of the content area, clears the column
            // and stops.
            if (k > GetColumnsWidth(columns.Count - 1, columns) || p.X < contentLeft)
            {
                SelectColumnIndex = -1;
                return;
            }
            SelectColumnIndex = GetColumnSubItemIndex(k, 0, columns);
        }

        /// <summary>
        /// Does the same mapping as FillIndex, but clamps points outside the view to its first or
        /// last visible pixel, so a drag past an edge still lands on an edge row or column.
        /// rowIndex is not limited to items.Count, and columnIndex is -1 when x lies past the last
        /// column.
        /// </summary>
        private void FC(Point p, ref int rowIndex, ref int columnIndex)
        {
            int y = Math.Abs(m_drawStartY - contentTop) + p.Y - contentTop;
            if (p.Y <= contentTop)
            {
                y = Math.Abs(m_drawStartY - contentTop) + 1;
            }
            else if (p.Y > contentTop + viewHeight)
            {
                y = Math.Abs(m_drawStartY - contentTop) + viewHeight - 1;
            }
            rowIndex = y / rowHeight - 1 + (y % rowHeight > 0 ? 1 : 0);

            int x = p.X + Math.Abs(m_drawStartX - contentLeft) - contentLeft;
            if (p.X <= contentLeft)
            {
                x = Math.Abs(m_drawStartX - contentLeft) + 1;
            }
            else if (p.X > contentLeft + viewWidth)
            {
                x = Math.Abs(m_drawStartX - contentLeft) + viewWidth - 1;
            }
            columnIndex = GetColumnSubItemIndex(x, 0, columns);
        }

        private void SelectRange(Point start, Point end)
        {
            if (columns == null)
            {
                return;
            }
            if (columns.Count < 1)
            {
                return;
            }
            // Both lists are rebuilt from scratch on each call, so a new range replaces the old
            // one.
            SelectRowIndexList.Clear();
            SelectColumnIndexList.Clear();
            int startRow = -1;
            int endRow = -1;
            int startColumn = -1;
            int endColumn = -1;
            FC(start, ref startRow, ref startColumn);
            FC(end, ref endRow, ref endColumn);

            int max = Math.Max(startRow, endRow);
            // The bound i < items.Count drops rows that FC yields past the last item.
            for (int i = Math.Min(startRow, endRow); i <= max && i < items.Count; i++)
            {
                SelectRowIndexList.Add(i);
            }
            if (SelectIndexChanged != null)
            {
                SelectIndexChanged(this, new EventArgs());
            }

            // A corner past the last column, where FC returned -1, counts as the last column.
            if (startColumn < 0)
            {
                startColumn = columns.Count - 1;
            }
            if (endColumn < 0)
            {
                endColumn = columns.Count - 1;
            }
            max = Math.Max(startColumn, endColumn);
            for (int i = Math.Min(startColumn, endColumn); i <= max && i < columns.Count; i++)
            {
                m_selectColumnIndex.Add(i);
            }
        }

        /// <summary>
        /// Walks up recursively from columnIndex and returns the first column whose right edge is
        /// at or beyond x, or -1 once x lies past all columns. For widths 50, 80 and 60, x = 100
        /// fails 50 and then passes 130, giving 1. Each step adds the widths up again.
        /// </summary>
        private int GetColumnSubItemIndex(int x, int columnIndex, List<subItem> _items)
        {
            if (columnIndex < 0 || columnIndex >= _items.Count)
            {
                return -1;
            }
            if (x <= GetColumnsWidth(columnIndex, _items))
            {
                return columnIndex;
            }
            return GetColumnSubItemIndex(x, columnIndex + 1, _items);
        }


        #endregion handle paint
        #region 绘制滚动条
        public void DrawTriangles(Graphics g)
        {
            // Each arrow image is scaled from its 16x16 source into a scrollbarWidth square. Left
            // and right arrows sit at the ends of the strip below the view. Up sits beside the
            // header, and down sits just above the bottom-right corner.
            Rectangle srcRect = new Rectangle(0, 0, 16, 16);
            Rectangle dstRect = new Rectangle(contentLeft, contentTop + ViewHeight, scrollbarWidth, scrollbarWidth);
            g.DrawImage(dataGridView扩展类.Resource左三角, dstRect, srcRect, GraphicsUnit.Pixel);
            dstRect.X = contentLeft + ViewWidth - scrollbarWidth;
            dstRect.Y = contentTop + ViewHeight;
            g.DrawImage(dataGridView扩展类.Resource右三角, dstRect, srcRect, GraphicsUnit.Pixel);
            dstRect.X = contentLeft + ViewWidth;
            dstRect.Y = contentTop - headerHeight;
            g.DrawImage(dataGridView扩展类.Resource上三角, dstRect, srcRect, GraphicsUnit.Pixel);
            dstRect.X = contentLeft + ViewWidth;
            dstRect.Y = contentTop + ViewHeight - scrollbarWidth;
            g.DrawImage(dataGridView扩展类.Resource下三角, dstRect, srcRect, GraphicsUnit.Pixel);
        }

        public void DrawHScrollBarBK(Graphics g)//绘制扩展区域横（底部）滚动条
        {
            Pen pen = new Pen(trackBarColor);
            Pen pen2 = new Pen(showBorderColor);
            Brush fillBrush = new SolidBrush(slideColor);
            // The fill is scrollbarWidth wider than the view, so it also covers the bottom-right
            // corner square. The track line runs along the strip's top and the border along its
            // last pixel row.
            g.FillRectangle(fillBrush, contentLeft, contentTop + viewHeight, viewWidth + scrollbarWidth, scrollbarWidth + 2);
            g.DrawLine(pen, contentLeft, contentTop + viewHeight, contentLeft + viewWidth, contentTop + viewHeight);
            g.DrawLine(pen2, contentLeft, contentTop + viewHeight + scrollbarWidth - 1, contentLeft + viewWidth, contentTop + viewHeight + scrollbarWidth - 1);
            pen.Dispose();
            pen2.Dispose();
            fillBrush.Dispose();
        }



        public void DrawVScrollBarBK(Graphics g)//绘制扩展区域竖（右）滚动条
        {
            Pen pen = new Pen(trackBarColor);
            Pen pen2 = new Pen(showBorderColor);
            Brush fillBrush = new SolidBrush(slideColor);
       
            // Fills the strip right of the view from the header's top down through the corner,
            // with the track line on its inner edge and the border on its outer pixel column.
            g.FillRectangle(fillBrush, contentLeft + viewWidth, contentTop - headerHeight, scrollbarWidth, headerHeight + viewHeight + scrollbarWidth);
            g.DrawLine(pen, contentLeft + viewWidth, contentTop - headerHeight, contentLeft + viewWidth, contentTop + viewHeight);
            g.DrawLine(pen2, contentLeft + viewWidth + scrollbarWidth - 1, contentTop - headerHeight, contentLeft + viewWidth + scrollbarWidth - 1,
                       contentTop + viewHeight);
            pen.Dispose();
            pen2.Dispose();
            fillBrush.Dispose();
        }

        #endregion 绘制滚动条
        #region 根据值调整滑块位置
        /// <summary>
        /// 将_starty对齐到最近的行起始位置
        /// </summary>
        /// <param name="_starty"></param>
        public void ConvertToItemStarty(ref int _starty)
        {
            int num;
            int num2;
          
            // num is the number of rows that fit in the control's height after the header, the
            // scrollbar and 2 px, plus one. If there are no more offsets than that, the position
            // resets to 0.
            num = (this.Height - 2 - headerHeight - scrollbarWidth) / rowHeight + 1;
            if (num >= m_rowOffsets.Count)
            {
                _starty = 0;
                return;
            }
            num2 = 0;
            // Offsets are read in list order, and num2 keeps the last one at or below _starty. At
            // the first offset above _starty, the nearer of the two wins, and a tie goes to the
            // later one. With offsets 0, 20 and 40, a _starty of 29 gives 20 and 30 gives 40. If
            // no offset exceeds _starty, it stays unchanged.
            foreach (int row in m_rowOffsets)
            {
                if (row <= _starty)
                {
                    num2 = row;
                    continue;
                }
                if (row - _starty <= _starty - num2)
                {
                    _starty = row;
                }
                else
                {
                    _starty = num2;
                }
                // Past that limit, the position is clamped to contentHeight - ViewHeight.
                if (_starty + ViewHeight > m_rowOffsets[m_rowOffsets.Count - 1] + 18)
                {
                    _starty = contentHeight - ViewHeight;
                }
                break;
            }
        }
        #endregion
    }
}
