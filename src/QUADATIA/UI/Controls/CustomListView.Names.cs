using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace QUADATIA.UI.Controls
{
    /// <summary>
    /// The members of CustomListView that its pieces use but none declares. CustomListView.cs
    /// names the state in plain words and CustomListView.Paint.cs with "m_" names; each piece of state
    /// is declared once (in CustomListView.cs where it is declared there, else here) and the "m_"
    /// names point at it.
    /// </summary>
    public partial class CustomListView
    {
        public delegate void dItemClick(int rowIndex);
        public delegate void dItemDoubleClick(int rowIndex);
        public delegate void dColumnResize(int columnIndex);
        public delegate void dScrollChanged();

        /// <summary>
        /// What a mouse press grabbed.
        /// </summary>
        private enum DragTarget
        {
            None,
            HScrollBar,
            VScrollBar,
            ColumnResize,
            ItemSelect
        }


        #region State not declared elsewhere

        /// <summary>
        /// The cached images: all rows, the selected rows, the two scroll thumbs.
        /// </summary>
        private Bitmap m_contentBack, m_selectedContentColumnBK, m_HScrollerBK, m_VScrollerBK;

        /// <summary>
        /// Where the content image starts on the control: scrolling moves it left and up.
        /// </summary>
        private int m_drawStartX, m_drawStartY;

        /// <summary>
        /// The top of each row in the content image.
        /// </summary>
        private List<int> m_rowOffsets = new List<int>();

        /// <summary>
        /// The content image's width (all columns, at least the control's width) and height.
        /// </summary>
        private int contentWidth, contentHeight;

        private int m_cellHeight = 15;
        private int resizeColumnIndex = -1;
        private int horizontalScrollStep = 20;
        private bool m_isShowHScroller, m_isShowVScroller, m_isSelectingRect, m_isResizingColumn, m_isRowSelected;
        private bool m_isDrawBorder = true;
        private BorderStyle m_borderStyle;
        private bool m_isShowScrollbar;
        private Color m_originalBackColor, m_lastBackColor;
        private Color trackBarColor = Color.DarkGray, showBorderColor = Color.LightGray, slideColor = Color.WhiteSmoke;
        private Color selectRowColor = SystemColors.Highlight, selectRowBorderColor = Color.DarkGray;
        private Color thumbBackColor = Color.Gainsboro, thumbLineColor = Color.Gray;

        /// <summary>
        /// Raised when the rows, the header, or a scroll thumb must be drawn again into its image.
        /// </summary>
        public event dItemStateChanged ContentChanged, TitleChanged, HScrollBlockChanged, VScrollBlockChanged;

        #endregion

        #region The same state under other names

        private ref int m_scrollerBarWidth => ref scrollbarWidth;
        private ref int m_titleHeight => ref headerHeight;
        private ref int m_rowHeight => ref rowHeight;
        private ref int m_contentY => ref contentTop;
        private ref int m_contentX => ref contentLeft;
        private ref List<CustomListViewItem> content => ref items;
        private ref Bitmap m_titleBK => ref headerImage;
        private ref Bitmap m_Bitmap => ref bufferBitmap;
        private ref Graphics m_g => ref bufferGraphics;
        private ref double scaleX => ref widthScale;
        private ref bool m_isShowTitle => ref showHeader;
        private ref Point m_mousePoint => ref currentMousePoint;
        private ref Point m_mouseDownPoint => ref mouseDownPoint;

        private int GetContentWidth() { return ViewWidth; }
        private int GetContentHeight() { return ViewHeight; }
        private int GetHScrollerX() { return HorizontalThumbPosition; }
        private int GetVScrollerY() { return VerticalThumbPosition; }
        private int GetHScrollerWidth() { return HorizontalThumbLength; }
        private int GetVScrollerHeight() { return VerticalThumbLength; }

        /// <summary>
        /// Sizes and images again after columns change or the control is resized.
        /// </summary>
        private void ArrangeColumns() { AdjustHeaderSize(); }

        private void UpdateLayout()
        {
            AdjustHeaderSize();
            AdjustItemSize();
        }

        private void OnColumnHeaderClick(int columnIndex)
        {
            Invalidate();
        }

        #endregion

        #region The scroll arrows

        /// <summary>
        /// The scroll arrows, as the Designer helpers give them.
        /// </summary>
        private static class dataGridView扩展类
        {
            public static Image Resource左三角 { get { return (Image)GetLeftImage(); } }
            public static Image Resource右三角 { get { return (Image)GetRightImage(); } }
            public static Image Resource上三角 { get { return (Image)GetUpImage(); } }
            public static Image Resource下三角 { get { return (Image)GetDownImage(); } }
        }

        #endregion

        /// <summary>
        /// A press picks what the following drag moves: a scroll thumb, a column edge in the
        /// header (resize), or the rows (selection); a press on a header cell clicks the column.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            mouseDownPoint = e.Location;
            currentMousePoint = e.Location;
            lastMousePoint = e.Location;
            dragTarget = DragTarget.None;
            if (m_isShowHScroller && new Rectangle(GetHScrollerX(), contentTop + ViewHeight, GetHScrollerWidth(), scrollbarWidth).Contains(e.Location))
            {
                dragTarget = DragTarget.HScrollBar;
                return;
            }
            if (m_isShowVScroller && new Rectangle(contentLeft + ViewWidth, GetVScrollerY(), scrollbarWidth, GetVScrollerHeight()).Contains(e.Location))
            {
                dragTarget = DragTarget.VScrollBar;
                return;
            }
            if (e.X < contentLeft || e.X > contentLeft + ViewWidth)
                return;
            if (showHeader && e.Y >= contentTop - headerHeight && e.Y < contentTop)
            {
                // Within 3 pixels of a column's right edge the press resizes that column.
                for (int i = 0; i < columns.Count; i++)
                {
                    if (Math.Abs(m_drawStartX + GetColumnsWidth(i, columns) - e.X) <= 3)
                    {
                        dragTarget = DragTarget.ColumnResize;
                        resizeColumnIndex = i;
                        m_isResizingColumn = true;
                        return;
                    }
                }
                int column = GetColumnSubItemIndex(e.X - m_drawStartX, 0, columns);
                if (column >= 0 && columns[column].Clickable && ClickColumnHeader != null)
                    ClickColumnHeader(column);
                return;
            }
            if (e.Y >= contentTop && e.Y <= contentTop + ViewHeight)
                dragTarget = DragTarget.ItemSelect;
        }
    }
}
