/*
 * Renders the list control into an off-screen bitmap: the parameterless DrawContent sizes the
 * header and rows, then paints the header, a column-resize marker, the scrollbars and the border
 * onto bufferBitmap. DrawColumn is the shared cell painter, used both for header cells and for
 * scrollbar thumbs. The overload DrawContent(Graphics, …) paints the visible rows in three passes
 * (row backgrounds, grid lines, cell text), each recomputing the top of the first visible row from
 * the scroll offset. All drawing reads shared layout fields such as contentLeft, contentTop,
 * headerHeight, rowHeight, viewWidth, viewHeight and scrollbarWidth, so AdjustHeaderSize and
 * AdjustItemSize run before anything is drawn.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Linq;
using QUADATIA.UI;

namespace QUADATIA.UI.Controls
{
    public partial class CustomListView : UserControl
    {
        //在缓存图片上绘制整个列表
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawContent()
        {
            // Sizes are recalculated first so that the header, resize marker and scrollbars below
            // all use the same layout values.
            AdjustHeaderSize();
            AdjustItemSize();
            Graphics g = Graphics.FromImage(bufferBitmap);
            Brush back = new SolidBrush(GetBlack());
            DrawHeader(g, m_drawStartX, contentTop - headerHeight);
            // While a column is being resized, a dot and a 2-pixel bar mark the right edge of
            // resizeColumnIndex's column, offset by the horizontal scroll start m_drawStartX.
            if (m_isResizingColumn)
            {
                FillEllipseOn(g, back, m_drawStartX + GetColumnsWidth(resizeColumnIndex, columns), contentTop - headerHeight / 2, 5, 5);
                g.FillRectangle(back, m_drawStartX + GetColumnsWidth(resizeColumnIndex, columns), contentTop - headerHeight, 2, headerHeight);
            }
            if (IsShowScrollbar)
            {
                DrawScrollbars(g, m_drawStartX, m_drawStartY, contentLeft, contentTop);
            }
            // The border is drawn after the header and scrollbars so it stays on top of them.
            DrawBorder(g, 0, 0, this.Width, this.Height);
            g.DrawImage(bufferBitmap, 0, 0);
            back.Dispose();
            g.Dispose();
        }

        /// <summary>
        /// Draws nothing for None, one black rectangle for FixedSingle, and for Fixed3D a dark
        /// outer rectangle with a light one inset by one pixel on each side.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawBorder(Graphics g, int x, int y, int w, int h)
        {
            switch (borderStyle)
            {
                case BorderStyle.None:
                    return;

                case BorderStyle.FixedSingle:
                    Pen border = new Pen(GetBlack()); //单线边框
                    g.DrawRectangle(border, x, y, w, h);
                    border.Dispose();
                    return;

                case BorderStyle.Fixed3D:
                    Pen pen = new Pen(GetDarkGray()); //外框
                    Pen penLine = new Pen(GetWhiteSmoke()); //内框，形成立体效果
                    g.DrawRectangle(pen, x, y, w, h);
                    g.DrawRectangle(penLine, x + 1, y + 1, w - 2, h - 2);
                    pen.Dispose();
                    penLine.Dispose();
                    return;
            }
        }

        //填充矩形并绘制四条边线
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawColumn(Graphics g, int x, int y, int width, int height, Color c1, Color c2)
        {
            // The outline is drawn with c2 over a c1 fill, and each edge stops one pixel short of
            // the corners. With x=0 and width=10, the fill covers columns 0 to 9, the top edge
            // runs from 1 to 9 and the right edge sits at column 10, just outside the fill.
            Pen pen = new Pen(c2);
            Brush back = new SolidBrush(c1);
            g.FillRectangle(back, x, y, width, height);
            g.DrawLine(pen, x + 1, y, x + width - 1, y);
            g.DrawLine(pen, x + 1, y + height, x + width - 1, y + height);
            g.DrawLine(pen, x, y + 1, x, y + height - 1);
            g.DrawLine(pen, x + width, y + 1, x + width, y + height - 1);
            pen.Dispose();
            back.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawHeader(Graphics g, int x, int y)
        {
            Brush brush = new SolidBrush(GetBlack());
            Pen bordLine = new Pen(GetDarkGray());
            Brush back = new SolidBrush(GetGainsboro());

            // The whole header strip is filled first, so any area to the right of the last column
            // still gets a background.
            g.FillRectangle(back, contentLeft, contentTop - headerHeight, ViewWidth, headerHeight);
            g.DrawRectangle(bordLine, contentLeft, contentTop - headerHeight, ViewWidth, headerHeight);
            for (int c = 0; c < columns.Count; c++)
            {
                // Cells start at the scroll-adjusted x, so columns scrolled out of view are drawn
                // outside the visible area.
                DrawColumn(g, x, y, columns[c].Width, headerHeight - 1, headerBackColor, gridLineColor);
                //列宽太小时不绘制标题文字
                if (columns[c].Width > 3)
                {
                    // The text box is inset by 2 pixels, and its height is clamped to 0 when
                    // headerHeight is 3 or less.
                    RectangleF r = new RectangleF(x + 2, y + 2, columns[c].Width - 3, headerHeight - 3 > 0 ? headerHeight - 3 : 0);
                    g.DrawString(columns[c].Text, this.Font, brush, r);
                }
                // x advances for every column, including narrow ones whose title was skipped, so
                // later columns stay aligned.
                x += columns[c].Width;
            }

            brush.Dispose();
            bordLine.Dispose();
            back.Dispose();
        }

        /// <summary>
        /// Parameters: l is the left edge used for vertical lines and text, x is the left edge for
        /// row fills, t is the content top, and offset is the scrolled position.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawContent(Graphics g, int l, int offset, int x, int t)
        {
            Pen penLine = new Pen(GetDarkGray());
            //可显示的行数
            int rows = viewHeight / rowHeight + (viewHeight % rowHeight > 0 ? 1 : 0);
            //第一个可见行
            int first = Math.Abs(offset - t) / rowHeight;
            // The first row may be partly scrolled off the top. With t=20 and offset=-55,
            // |offset-t| is 75, so with rowHeight 30 the first row is 2 and it starts at 20-15=5.
            int row2 = t - Math.Abs(offset - t) % rowHeight;
            Brush selectBack = new SolidBrush(GetHighlight());
            Brush backg = new SolidBrush(this.BackColor);

            //背景色
            for (int r = 0; r < rows; r++)
            {
                // Slots past the last item are skipped, so an empty list paints no row
                // backgrounds.
                if (first + r < items.Count && items.Count > 0)
                {
                    // Selected rows get the highlight fill. Other rows are filled only when their
                    // own back color differs from the control's, because the control background
                    // already shows through.
                    if (SelectRowIndexList.Contains(r + first))
                    {
                        g.FillRectangle(selectBack, x, row2, viewWidth, rowHeight);
                    }
                    else if (GetItemBackColor(items[first + r]) != this.BackColor)
                    {
                        backg = new SolidBrush(GetItemBackColor(items[first + r]));
                        g.FillRectangle(backg, x, row2, viewWidth, rowHeight);
                    }
                    row2 += rowHeight;
                }
            }
            selectBack.Dispose();
            backg.Dispose();

            //表格线
            if (GridLine)
            {
                int right = x + viewWidth;
                // row2 is reset because the background pass moved it forward. Each horizontal line
                // is drawn at the bottom of a row slot, including slots with no item.
                row2 = t - Math.Abs(offset - t) % rowHeight;
                for (int v = 0; v < rows; v++)
                {
                    row2 += rowHeight;
                    g.DrawLine(penLine, x, row2, right, row2);
                }

                //绘制表格内部的垂直分割线
                int bottom = t + viewHeight;
                // Vertical lines are placed at the running total of column widths, measured from
                // l.
                int column = l;
                for (int c = 0; c < columns.Count; c++)
                {
                    column += columns[c].Width;
                    g.DrawLine(penLine, column, t, column, bottom);
                }
            }

            //绘制单元格文字
            row2 = t + 1 - Math.Abs(offset - t) % rowHeight;
            Brush backSelectText = new SolidBrush(GetBlack());
            for (int z = 0; z < rows; z++)
            {
                // Stops as soon as the items run out, since rows counts visible slots rather than
                // items.
                if (first + z >= items.Count)
                {
                    break;
                }
                // Selected rows get light text on the highlight fill; all other rows use black
                // text.
                if (SelectRowIndexList.Contains(z + first))
                {
                    backSelectText = new SolidBrush(GetWhiteSmoke());
                }
                else
                {
                    backSelectText = new SolidBrush(GetBlack());
                }

                // With textX at l+2 and each rect at textX+2, text sits 4 pixels right of its
                // column's left edge.
                int textX = l + 2;
                // Only as many cells are drawn as the item has subitems, so a short item leaves
                // its trailing columns blank.
                for (int c = 0; c < columns.Count && c < items[first + z].SubItems.Count; c++)
                {
                    if (columns[c].Width > 3)
                    {
                        RectangleF rect = new RectangleF(textX + 2, row2 + 2, columns[c].Width - 3, rowHeight - 3 > 0 ? rowHeight - 3 : 0);
                        g.DrawString(items[first + z].SubItems[c].Text, this.Font, backSelectText, rect);
                    }
                    //所有列都要添加宽度
                    textX += columns[c].Width;
                }
                row2 += rowHeight;
            }
            backSelectText.Dispose();
            penLine.Dispose();
        }

        //绘制水平和垂直滚动条
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawScrollbars(Graphics g, int l, int t, int x, int y)
        {
            Pen darkPen = new Pen(GetDarkGray());
            Pen lightPen = new Pen(GetLightGray());
            Brush brush = new SolidBrush(GetWhiteSmoke());

            //滚动条轨道
            g.FillRectangle(brush, x, y + viewHeight, viewWidth + scrollbarWidth, scrollbarWidth);
            // The horizontal track covers viewWidth plus scrollbarWidth, which fills the
            // bottom-right corner. The vertical track starts at the header top and runs past the
            // bottom of the view.
            g.FillRectangle(brush, x + viewWidth, y - headerHeight, scrollbarWidth, headerHeight + viewHeight + scrollbarWidth);

            //水平滚动条
            g.DrawLine(darkPen, x, y + viewHeight, x + viewWidth, y + viewHeight);
            // A dark line on the inner edge and a light line on the outer edge give each track its
            // bevel.
            g.DrawLine(lightPen, x, y + viewHeight + scrollbarWidth, x + viewWidth, y + viewHeight + scrollbarWidth);
            g.DrawImage((Image)GetLeftImage(), x, y + viewHeight);
            g.DrawImage((Image)GetRightImage(), x + viewWidth - scrollbarWidth, y + viewHeight);
            // A thumb length of 0 or less means no thumb is drawn, leaving only the track and
            // arrows.
            if (HorizontalThumbLength > 0)
            {
                DrawColumn(g, x + HorizontalThumbPosition, y + viewHeight, HorizontalThumbLength, scrollbarWidth - 1, thumbBackColor, thumbLineColor);
            }

            //垂直滚动条
            g.DrawLine(darkPen, x + viewWidth, y - headerHeight, x + viewWidth, y + viewHeight);
            g.DrawLine(lightPen, x + viewWidth + scrollbarWidth, y - headerHeight, x + viewWidth + scrollbarWidth, y + viewHeight);
            g.DrawImage((Image)GetUpImage(), x + viewWidth, y - headerHeight);
            g.DrawImage((Image)GetDownImage(), x + viewWidth, y + viewHeight - scrollbarWidth);
            if (VerticalThumbLength > 0)
            {
                // VerticalThumbPosition is measured from the header top (y-headerHeight), the same
                // origin as the up-arrow image, not from the top of the rows.
                DrawColumn(g, x + viewWidth, y - headerHeight + VerticalThumbPosition, scrollbarWidth - 1, VerticalThumbLength, thumbBackColor, thumbLineColor);
            }

            darkPen.Dispose();
            lightPen.Dispose();
            brush.Dispose();
        }

        //检查点是否落在矩形区域中
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CharEntry(Point c, Rectangle e)
        {
            // All four bounds are inclusive, so a point on e.Right or e.Bottom counts as inside.
            // This differs from Rectangle.Contains, which excludes those edges.
            if (c.Y >= e.Top)
            {
                if (c.X <= e.Right)
                {
                    if (c.X >= e.Left)
                    {
                        if (c.Y <= e.Bottom)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
