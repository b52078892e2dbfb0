using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Drawing.Drawing2D;

using QUADATIA.UI.Controls;


namespace QUADATIA.UI.Controls
{
    public partial class CustomListView : UserControl
    {
        #region << Private Methods >>
        /// <summary>
        /// 自动调整表头大小。
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void AdjustHeaderSize()
        {
            int i = 0;
            foreach (subItem si in columns)
            {
                i += si.Width;
            }

            // Total width that fits, or no columns at all, leaves horizontalThumbLength at zero.
            if (i <= viewWidth || i <= 0)
            {
                horizontalThumbLength = 0;
            }
            else
            {
                // Columns are wider than the area, so this value is scaled by area over total
                // width after taking two scrollbarWidth margins off. For example, 400 * (400 - 2 * 10)
                // / 800 gives 190.
                HorizontalThumbLength = viewWidth * (viewWidth - 2 * scrollbarWidth) / i;
                // If the new size pushes past the right edge, step back by exactly the overshoot
                // so the end lands on the limit.
                if (HorizontalThumbPosition + HorizontalThumbLength > contentLeft + ViewWidth - scrollbarWidth)
                {
                    HorizontalThumbPosition = HorizontalThumbPosition - (HorizontalThumbPosition + HorizontalThumbLength - (contentLeft + ViewWidth - scrollbarWidth));
                }
            }

            // The stored total never drops below this.Width.
            contentWidth = i;

            this.contentWidth = this.contentWidth < this.Width ? this.Width : this.contentWidth;

            // The flag is true only when horizontalThumbLength is positive.
            if (horizontalThumbLength > 0)
            {
                m_isShowHScroller = true;
            }
            else
            {
                m_isShowHScroller = false;
            }

            // When m_isResizingColumn is set, the sizes are still updated but none of the three follow-up
            // calls below run.
            if (m_isResizingColumn)
            {
                return;
            }

            if (ContentChanged != null)
            {
                ContentChanged();
            }

            if (TitleChanged != null)
            {
                TitleChanged();
            }

            if (HScrollBlockChanged != null)
            {
                HScrollBlockChanged();
            }
        }

        /// <summary>
        /// 自动调整项大小
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void AdjustItemSize()
        {
            int l = items.Count;

            // Keep the previous verticalThumbLength so that the position below can be shifted by how much
            // it changed.
            int e = verticalThumbLength;

            // Both the total height and the row count must be positive here, which also keeps the
            // divisor from being zero.
            if (l * rowHeight > viewHeight && l * rowHeight > 0)
            {
                VerticalThumbLength = viewHeight * (viewHeight + headerHeight - 2 * scrollbarWidth) / (l * rowHeight);
            }
            else
            {
                verticalThumbLength = 0;
            }

            // A previous value of zero means there is nothing to shift from.
            if (e != 0)
            {
                VerticalThumbPosition = VerticalThumbPosition - (verticalThumbLength - e);
            }

            // Maps the current position back to a start offset relative to contentTop. The divisor
            // can be zero when ViewHeight equals 2 * scrollbarWidth - headerHeight.
            m_drawStartY = contentTop - (VerticalThumbPosition - contentTop + 2) * (rowHeight * items.Count) / (ViewHeight - 2 * scrollbarWidth + headerHeight);

            // Content height is the row count times the row height rowHeight. For example, 25
            // rows * 20 gives 500.
            contentHeight = items.Count * rowHeight;

            // Take the offset from contentTop, let ConvertToItemStarty adjust it, then rebuild the
            // start from it.
            int dvalue = Math.Abs(m_drawStartY - contentTop);
            ConvertToItemStarty(ref dvalue);
            m_drawStartY = contentTop - dvalue;

            if (contentHeight > ViewHeight)
            {
                m_isShowVScroller = true;
            }
            else
            {
                m_isShowVScroller = false;
            }

            if (ContentChanged != null)
            {
                ContentChanged();
            }

            if (VScrollBlockChanged != null)
            {
                VScrollBlockChanged();
            }

            if (SelectIndexChanged != null)
            {
                SelectIndexChanged(this, new EventArgs());
            }
        }
        #endregion

        #region << Public Methods >>
        /// <summary>
        /// 定位到指定的项
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void EnSureVisible(int index)
        {
            // An out-of-range index is ignored with no exception and no redraw.
            if (index < 0 || index >= items.Count)
            {
                return;
            }

            // The row starts above the visible area, so its top is aligned with the top edge.
            if (Math.Abs(m_drawStartY - contentTop) > index * rowHeight)
            {
                m_drawStartY = contentTop - index * rowHeight;
                // The second value is scaled by (count * row height), which is zero on an empty
                // list. That cannot happen here because of the range check above.
                VerticalThumbPosition = contentTop - headerHeight + scrollbarWidth + Math.Abs(m_drawStartY - contentTop) * (contentTop + ViewHeight - 2 * scrollbarWidth) / (items.Count * rowHeight);
            }
            else if ((index + 1) * rowHeight > Math.Abs(m_drawStartY - contentTop) + ViewHeight)
            {
                m_drawStartY = contentTop + ViewHeight - (index + 1) * rowHeight;
                VerticalThumbPosition = contentTop - headerHeight + scrollbarWidth + Math.Abs(m_drawStartY - contentTop) * (contentTop + ViewHeight - 2 * scrollbarWidth) / (items.Count * rowHeight);
            }
            else
            {
                // The row is already fully visible, so nothing moves and nothing is redrawn.
                return;
            }

            this.Invalidate();
        }

        /// <summary>
        /// 重新绘制滚动条，一般用于改变表头对象后执行。
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Reposition()
        {
            // Scroll offsets go back to their origins and both selections are cleared before the
            // redraw.
            m_drawStartX = contentLeft;
            m_drawStartY = contentTop;
            SelectColumnIndex = -1;
            SelectRowIndex = -1;
            HorizontalThumbPosition = contentLeft + scrollbarWidth;
            VerticalThumbPosition = contentTop - headerHeight + scrollbarWidth;
            verticalThumbLength = 0;
            this.Invalidate();
        }
        #endregion

        #region << Porerties >>
        /// <summary>
        /// 设置或获取列表头
        /// </summary>
        /// <param name="i">列数，从0开始</param>
        /// <returns></returns>
        public string this[int i]
        {
            get
            {
                // Only the upper bound is checked here.
                if (i >= columns.Count)
                {
                    throw new ArgumentOutOfRangeException("i", "要查找的行小于添加的行数。");
                }

                return columns[i].Text;
            }
            set
            {
                if (i >= columns.Count)
                {
                    throw new ArgumentOutOfRangeException("i", "要查找的行小于添加的行数。");
                }
                else
                {
                    columns[i].Text = value;
                }
                // Header text changes layout, so sizes are recomputed before the redraw.
                AdjustHeaderSize();
                this.Invalidate();
            }
        }

        /// <summary>
        /// 设置或获取指定行列的文本
        /// </summary>
        /// <param name="i">行数，从0开始</param>
        /// <param name="j">列数，从0开始</param>
        /// <returns></returns>
        public string this[int i, int j]
        {
            get
            {
                if (i >= items.Count)
                {
                    throw new ArgumentOutOfRangeException(i.ToString(), i.ToString() + "的行索引未查找到对应的行");
                }
                if (j >= (items[i].SubItems).Count)
                {
                    throw new ArgumentOutOfRangeException(j.ToString(), j.ToString() + "的行索引未查找到对应的行");
                }
                return items[i].SubItems[j].Text;
            }
            set
            {

                if (i >= items.Count)
                {
                    throw new ArgumentOutOfRangeException(i.ToString(), i.ToString() + "的行索引未查找到对应的行");
                }
                else if (j >= (items[i].SubItems).Count)
                {
                    throw new ArgumentOutOfRangeException(j.ToString(), j.ToString() + "的行索引未查找到对应的行");
                }
                else
                {
                    items[i].SubItems[j].Text = value;
                }
                // Row sizes are recomputed before the redraw.
                AdjustItemSize();
                this.Invalidate();
            }
        }

        /// <summary>
        /// 获取行项目数。
        /// </summary>
        public int LvItemCount
        {
            get
            {
                return items.Count;
            }
        }
        #endregion

        #region << LvItems处理 >>
        /// <summary>
        /// 移除指定索引处的行项目。
        /// </summary>
        /// <param name="index"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void RemoveAt(int index)
        {
            items.RemoveAt(index);

            // m_rowOffsets holds 0, h, 2h and so on, one entry per row, so dropping the last entry
            // keeps the sequence matching the new row count whichever row was removed.
            m_rowOffsets.RemoveAt(m_rowOffsets.Count - 1);
            AdjustItemSize();
            this.Invalidate();
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void RemoveRange(int index, int count)
        {
            items.RemoveRange(index, count);
            // Removes the same number of entries from the end, for the same reason as single
            // removal.
            m_rowOffsets.RemoveRange(m_rowOffsets.Count - count, count);

            // The row selection is cleared when count is at least the number of rows left.
            if (count >= items.Count)
            {
                SelectRowIndex = -1;
            }

            AdjustItemSize();
            this.Invalidate();
        }

        /// <summary>
        /// 移除指定的行项目。
        /// </summary>
        /// <param name="item"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Remove(CustomListViewItem item)
        {
            items.Remove(item);

            m_rowOffsets.RemoveAt(m_rowOffsets.Count - 1);
            AdjustItemSize();
            this.Invalidate();
        }

        /// <summary>
        /// 添加行项目。
        /// </summary>
        /// <param name="item"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Add(CustomListViewItem item)
        {
            items.Add(item);

            // The first entry is 0, and each following entry is the previous one plus the row
            // height rowHeight.
            if (m_rowOffsets.Count == 0)
            {
                m_rowOffsets.Add(0);
            }
            else
            {
                m_rowOffsets.Add(m_rowOffsets[m_rowOffsets.Count - 1] + rowHeight);
            }
            AdjustItemSize();
            this.Invalidate();
        }

        /// <summary>
        /// 添加一个List列表。
        /// </summary>
        /// <param name="items"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Add(List<CustomListViewItem> items)
        {
            this.items.AddRange(items);

            if (m_rowOffsets.Count == 0)
            {
                m_rowOffsets.Add(0);
            }
            else
            {
                for (int i = 0; i < items.Count; i++)
                {
                    m_rowOffsets.Add(m_rowOffsets[m_rowOffsets.Count - 1] + rowHeight);
                }
            }

            AdjustItemSize();

            Invalidate();
        }

        /// <summary>
        /// 在指定的自定义列表视图项索引处插入 CustomListViewItem。
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Insert(int index, CustomListViewItem item)
        {
            // A negative index appends instead of inserting.
            if (index >= 0)
            {
                items.Insert(index, item);
            }
            else
            {
                items.Add(item);
            }

            if (m_rowOffsets.Count == 0)
            {
                m_rowOffsets.Insert(0, 0);
            }
            else
            {
                // The offset list grows at the end whatever the insert position, because its
                // values depend only on how many rows there are.
                m_rowOffsets.Add(m_rowOffsets[m_rowOffsets.Count - 1] + rowHeight);
            }

            AdjustItemSize();
            this.Invalidate();
        }
        #endregion

        #region << Column >>
        /// <summary>
        /// 添加列表头。
        /// </summary>
        /// <param name="item"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void AddColHeader(subItem item)
        {
            // The passed item is modified in place: its width is multiplied by widthScale and
            // truncated. For example, 100 * 1.25 gives 125. Passing the same instance twice scales
            // it twice.
            item.Width = (int)(item.Width * widthScale);
            columns.Add(item);
            AdjustHeaderSize();
            this.Invalidate();
        }

        /// <summary>
        /// 添加标题栏。
        /// </summary>
        /// <param name="items"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void AddColHeader(List<subItem> items)
        {
            foreach (subItem item in items)
            {
                // Each header is scaled and added before a single size recomputation.
                item.Width = (int)(item.Width * widthScale);
                columns.Add(item);
            }
            AdjustHeaderSize();
            Invalidate();
        }

        /// <summary>
        /// 清除ColHeader
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void ColClear()
        {
            columns.Clear();
            // Recomputing after the clear resets horizontalThumbLength to zero, because the total width
            // becomes 0.
            AdjustHeaderSize();
        }

        /// <summary>
        /// 清除表格。
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void ItemsClear()
        {
            items.Clear();
            m_rowOffsets.Clear();
            AdjustItemSize();
        }
        #endregion
    }
}
