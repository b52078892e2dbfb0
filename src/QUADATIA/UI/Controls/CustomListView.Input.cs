/*
 * Drives a custom-drawn list view from the mouse and from single-step move commands. While the
 * left button is held, OnMouseMove acts on dragTarget: it drags either scrollbar thumb, resizes
 * the column at resizeColumnIndex, or tracks a selection rectangle. OnMouseUp then finishes a
 * selection as a single point or a range, clears the drag state, and raises the change events.
 * MoveUp and MoveDown shift the selected row, or scroll by one row when nothing is selected.
 * MoveLeft and MoveRight scroll by horizontalScrollStep. All paths keep the content offsets
 * m_drawStartX and m_drawStartY in proportion with the thumb positions, and repaint through
 * Invalidate.
 */
using System;
using System.Windows.Forms;


namespace QUADATIA.UI.Controls
{
    /// <summary>
    /// ListView控件
    /// </summary>
    public partial class CustomListView : UserControl
    {
        #region 事件

        #region 鼠标移动事件
        /// <summary>
        /// 鼠标移动事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // The rectangle flag is cleared on every move and set again only by the ItemSelect
            // branch, so it stays true only while a selection drag is under way.
            m_isSelectingRect = false;
            // Control.MouseButtons reads the live button state rather than e.Button; without the
            // left button held, no drag continues.
            if (Control.MouseButtons != MouseButtons.Left)
            {
                return;
            }

            int offset;
            if (dragTarget == DragTarget.HScrollBar)
            {
                m_isShowHScroller = true;
                isDragging = true;
                // lastMousePoint holds the cursor from the previous move, so offset is the
                // movement this event asks for; it is updated even when the thumb is clamped
                // below.
                offset = e.X - lastMousePoint.X;
                lastMousePoint.X = e.X;
                if (offset + HorizontalThumbPosition < contentLeft + scrollbarWidth)
                {
                    // At the left limit the offset is cut to the distance actually left, and the
                    // content returns to its unscrolled start at contentLeft.
                    offset = contentLeft + scrollbarWidth - HorizontalThumbPosition;
                    HorizontalThumbPosition = contentLeft + scrollbarWidth;
                    m_drawStartX = contentLeft;
                }
                else if (offset + HorizontalThumbPosition <= contentLeft + ViewWidth - scrollbarWidth - HorizontalThumbLength)
                {
                    HorizontalThumbPosition = HorizontalThumbPosition + offset;
                    // The content offset is the thumb position inside the track, scaled by the
                    // ratio contentWidth over the track length minus both arrows, and negated. For
                    // example, a thumb 50 into a 200 track with ratio 600 gives -150.
                    m_drawStartX = -(HorizontalThumbPosition - contentLeft - scrollbarWidth) * contentWidth / (ViewWidth - 2 * scrollbarWidth) + contentLeft;
                }
                else
                {
                    // At the right limit the content is placed so the end of the columns meets the
                    // right edge of the view; 600 of columns in a 400-wide view puts m_drawStartX
                    // at contentLeft - 200.
                    offset = contentLeft + ViewWidth - scrollbarWidth - HorizontalThumbLength - HorizontalThumbPosition;
                    HorizontalThumbPosition = contentLeft + ViewWidth - scrollbarWidth - HorizontalThumbLength;
                    m_drawStartX = contentLeft - (GetColumnsWidth(columns.Count - 1, columns) - ViewWidth);
                }
                // currentMousePoint advances by the clamped offset, so once a limit is hit it
                // follows the thumb rather than the cursor.
                currentMousePoint.X += offset;
                this.Invalidate();
            }
            else if (dragTarget == DragTarget.VScrollBar)
            {
                m_isShowVScroller = true;
                m_isShowHScroller = true;
                offset = e.Y - lastMousePoint.Y;
                lastMousePoint.Y = e.Y;
                // The vertical drag follows the same clamp as the horizontal one, but its top
                // limit also subtracts headerHeight.
                if (VerticalThumbPosition + offset < contentTop - headerHeight + scrollbarWidth)
                {
                    offset = contentTop - headerHeight + scrollbarWidth - VerticalThumbPosition;
                    m_drawStartY = contentTop;
                    VerticalThumbPosition = contentTop - headerHeight + scrollbarWidth;
                }
                else if (VerticalThumbPosition + offset <= contentTop + ViewHeight - VerticalThumbLength - scrollbarWidth)
                {
                    VerticalThumbPosition = VerticalThumbPosition + offset;
                    // m_drawStartY moves up from contentTop as the thumb moves down, scaled by the
                    // total rows height over the track length.
                    m_drawStartY = contentTop - (VerticalThumbPosition - contentTop + 2) * (rowHeight * items.Count) / (ViewHeight - 2 * scrollbarWidth + headerHeight);
                    int scrolled = Math.Abs(m_drawStartY - contentTop);
                    // The scrolled distance is passed by reference to ConvertToItemStarty, and
                    // m_drawStartY is rebuilt from whatever value comes back.
                    ConvertToItemStarty(ref scrolled);
                    m_drawStartY = contentTop - scrolled;
                }
                else
                {
                    offset = contentTop + ViewHeight - scrollbarWidth - VerticalThumbLength - VerticalThumbPosition;
                    // At the bottom the content is placed so the last row ends at the bottom of
                    // the view; 50 rows of 20 in a 400-high view give contentTop - 600.
                    m_drawStartY = contentTop - (items.Count * rowHeight - ViewHeight);
                    VerticalThumbPosition = contentTop + viewHeight - scrollbarWidth - VerticalThumbLength + 1;
                }
                currentMousePoint.Y += offset;
                this.Invalidate();
            }
            else if (dragTarget == DragTarget.ColumnResize)
            {
                // -1 means no column is being resized; OnMouseUp sets it back to -1.
                if (resizeColumnIndex == -1)
                {
                    return;
                }
                subItem item = zColItems[resizeColumnIndex];
                // The column grows by the cursor's horizontal movement since the previous event;
                // width 100, last X 250 and new X 260 give width 110 and currentMousePoint.X 260.
                item.Width = item.Width + (e.X - currentMousePoint.X);
                currentMousePoint.X += e.X - currentMousePoint.X;
                // AdjustHeaderSize runs after every width change, while Reposition runs only once
                // all columns together are narrower than the view.
                AdjustHeaderSize();
                if (GetColumnsWidth(columns.Count - 1, columns) < ViewWidth)
                {
                    Reposition();
                }
                this.Invalidate();
            }
            else if (dragTarget == DragTarget.ItemSelect)
            {
                // The current point is the moving corner of the rectangle; the fixed corner stays
                // in mouseDownPoint for OnMouseUp.
                currentMousePoint.X = e.X;
                currentMousePoint.Y = e.Y;
                m_isSelectingRect = true;
                this.Invalidate();
            }
        }

        #endregion

        #region 鼠标抬起事件
        /// <summary>
        /// 鼠标抬起事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            m_isSelectingRect = false;
            // Resetting the index ends any column resize, so a later ColumnResize move returns
            // early.
            resizeColumnIndex = -1;
            if (dragTarget == DragTarget.ItemSelect)
            {
                // The end point is compared with the drag start. Depending on the result,
                // FillIndex is called with the start alone, or SelectRange is called with both
                // points.
                if (currentMousePoint == mouseDownPoint)
                {
                    FillIndex(mouseDownPoint);
                }
                else
                {
                    SelectRange(mouseDownPoint, currentMousePoint);
                }
                // m_isRowSelected is set here when the selection list ends up non-empty; this
                // handler does not clear it.
                if (SelectRowIndexList.Count != 0)
                {
                    m_isRowSelected = true;
                }
            }
            // Clearing dragTarget ends scrolling, resizing and rectangle selection, so later moves
            // do nothing until a new target is set.
            dragTarget = DragTarget.None;
            // The popup parts and the selection event are handled only when m_isResizingColumn is set. The
            // flag is then cleared so they run once per release.
            if (m_isResizingColumn)
            {
                if (TitleChanged != null)
                {
                    TitleChanged();
                }
                if (ContentChanged != null)
                {
                    ContentChanged();
                }
                if (HScrollBlockChanged != null)
                {
                    HScrollBlockChanged();
                }
                if (SelectIndexChanged != null)
                {
                    SelectIndexChanged(this, new EventArgs());
                }
                m_isResizingColumn = false;
                this.Invalidate();
            }
            // This repaint runs on every release, whatever the drag was.
            this.Invalidate();
        }
        #endregion

        #region 鼠标点击事件
        /// <summary>
        /// 鼠标点击事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClick(EventArgs e)
        {
            // Click handling adds nothing beyond the base control.
            base.OnClick(e);
        }
        #endregion

        #region 向上移动
        /// <summary>
        /// This method and the other Move methods match the EventHandler signature, so they can be
        /// subscribed to events; sender and e are not used.
        /// </summary>
        public void MoveUp(object sender, EventArgs e)
        {
            if (SelectRowIndex != -1)
            {
                // With a selected row, the selection moves up one row and stops at row 0;
                // EnSureVisible then handles the scrolling instead of the code below.
                if (SelectRowIndex > 0)
                {
                    SelectRowIndex -= 1;
                }
                EnSureVisible(SelectRowIndex);
            }
            else if (items.Count * rowHeight > ViewHeight)
            {
                // step is the track length per item, the thumb movement that one row stands for;
                // it is used only to test for room above.
                int step = (ViewHeight + headerHeight - 2 * scrollbarWidth) / items.Count;
                if (VerticalThumbPosition - step >= contentTop - headerHeight + scrollbarWidth)
                {
                    // Without a selection the content scrolls down by one row, never past
                    // contentTop.
                    m_drawStartY += rowHeight;
                    if (m_drawStartY > contentTop)
                    {
                        m_drawStartY = contentTop;
                    }
                    // The thumb is rebuilt from the scrolled distance times the track length over
                    // the total rows height; 100 scrolled, a 200 track and 400 of rows put it 50
                    // below the track top.
                    VerticalThumbPosition = contentTop - headerHeight + scrollbarWidth + Math.Abs(m_drawStartY - contentTop) * (headerHeight + ViewHeight - 2 * scrollbarWidth) / (items.Count * rowHeight);
                    if (VerticalThumbPosition > contentTop + viewHeight - scrollbarWidth - VerticalThumbLength)
                    {
                        VerticalThumbPosition = contentTop + viewHeight - scrollbarWidth - VerticalThumbLength;
                    }
                }
                else
                {
                    // When there is no room for one step, content and thumb snap to the top.
                    m_drawStartY = contentTop;
                    VerticalThumbPosition = contentTop - headerHeight + scrollbarWidth;
                }
            }
            this.Invalidate();
        }
        #endregion

        #region 向下移动
        public void MoveDown(object sender, EventArgs e)
        {
            if (SelectRowIndex != -1)
            {
                // The selection moves down one row and stops at the last item.
                if (SelectRowIndex < items.Count - 1)
                {
                    SelectRowIndex += 1;
                }
                EnSureVisible(SelectRowIndex);
            }
            else if (items.Count * rowHeight > ViewHeight)
            {
                int step = (ViewHeight + headerHeight - 2 * scrollbarWidth) / items.Count;
                // The room test adds the bottom arrow and the thumb length to where the thumb
                // would be after one step.
                if (VerticalThumbPosition + step + scrollbarWidth + VerticalThumbLength <= ViewHeight + contentTop)
                {
                    m_drawStartY -= rowHeight;
                    // The scroll is clamped so the last row never rises above the bottom of the
                    // view.
                    if (m_drawStartY < contentTop - (items.Count * rowHeight - ViewHeight))
                    {
                        m_drawStartY = contentTop - (items.Count * rowHeight - ViewHeight);
                    }
                    VerticalThumbPosition = contentTop - headerHeight + scrollbarWidth + Math.Abs(m_drawStartY - contentTop) * (headerHeight + ViewHeight - 2 * scrollbarWidth) / (items.Count * rowHeight);
                    if (VerticalThumbPosition > contentTop + viewHeight - scrollbarWidth - VerticalThumbLength)
                    {
                        VerticalThumbPosition = contentTop + viewHeight - scrollbarWidth - VerticalThumbLength;
                    }
                }
                else
                {
                    // Without room for a step, content and thumb snap to the end.
                    m_drawStartY = contentTop - (items.Count * rowHeight - ViewHeight);
                    VerticalThumbPosition = contentTop + viewHeight - scrollbarWidth - VerticalThumbLength;
                }
            }
            this.Invalidate();
        }
        #endregion

        #region 向左移动
        public void MoveLeft(object sender, EventArgs e)
        {
            int totalWidth = 0;
            if (columns.Count > 0)
            {
                // With no columns totalWidth stays 0, so the test below fails and nothing scrolls.
                totalWidth = GetColumnsWidth(columns.Count - 1, columns);
            }
            if (totalWidth > ViewWidth)
            {
                // The content step horizontalScrollStep is converted to thumb pixels by the ratio of track
                // length to total column width.
                int step = horizontalScrollStep * (ViewWidth - 2 * scrollbarWidth) / totalWidth;
                // If one step would reach the left arrow, thumb and content snap to the start.
                if (HorizontalThumbPosition - step <= contentLeft + scrollbarWidth)
                {
                    HorizontalThumbPosition = contentLeft + scrollbarWidth;
                    m_drawStartX = contentLeft;
                }
                else
                {
                    // Otherwise the content moves right by horizontalScrollStep and the thumb is
                    // rebuilt from the scrolled distance; 300 scrolled, a 200 track and 600 of
                    // columns put it 100 past the left arrow.
                    m_drawStartX += horizontalScrollStep;
                    HorizontalThumbPosition = contentLeft + scrollbarWidth + Math.Abs(m_drawStartX - contentLeft) * (ViewWidth - 2 * scrollbarWidth) / GetColumnsWidth(columns.Count - 1, columns);
                    if (HorizontalThumbPosition > contentLeft + ViewWidth - scrollbarWidth - HorizontalThumbLength)
                    {
                        HorizontalThumbPosition = contentLeft + ViewWidth - scrollbarWidth - HorizontalThumbLength;
                    }
                }
            }
            this.Invalidate();
        }
        #endregion

        #region 向右移动
        public void MoveRight(object sender, EventArgs e)
        {
            int totalWidth = 0;
            if (columns.Count > 0)
            {
                totalWidth = GetColumnsWidth(columns.Count - 1, columns);
            }
            if (totalWidth > ViewWidth)
            {
                int step = horizontalScrollStep * (ViewWidth - 2 * scrollbarWidth) / totalWidth;
                // This mirrors MoveLeft: the thumb needs one step of room before the right arrow
                // and thumb length.
                if (step + HorizontalThumbPosition <= contentLeft + ViewWidth - scrollbarWidth - HorizontalThumbLength)
                {
                    m_drawStartX -= horizontalScrollStep;
                    HorizontalThumbPosition = contentLeft + scrollbarWidth + Math.Abs(m_drawStartX - contentLeft) * (ViewWidth - 2 * scrollbarWidth) / GetColumnsWidth(columns.Count - 1, columns);
                }
                else
                {
                    HorizontalThumbPosition = contentLeft + ViewWidth - scrollbarWidth - HorizontalThumbLength;
                    // Without that room it snaps to the end, where the last column ends at the
                    // right edge of the view.
                    m_drawStartX = contentLeft - (GetColumnsWidth(columns.Count - 1, columns) - ViewWidth);
                }
            }
            this.Invalidate();
        }

        #endregion
        #endregion
    }
}
