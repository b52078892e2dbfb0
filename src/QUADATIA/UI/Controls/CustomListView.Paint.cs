/*
 * Keeps row and column selection state for a custom list view, scales layout metrics when the
 * control is built, and draws the control through an off-screen bitmap. OnParentChanged creates
 * the bitmap and its Graphics. OnPaintBackground assembles cached images of the content, the
 * selected-row band, the title, the scroll bars and the border into that bitmap, then copies it to
 * the screen. OnPaint then draws the drag-selection rectangle or the column-resize guide on top.
 * During either drag, the background step only recopies the last frame, so the overlay moves over
 * a still image.
 */
using System;
using System.Windows.Forms;

using System.Collections.Generic;

using System.Drawing;
using System.Drawing.Imaging;

namespace QUADATIA.UI.Controls
{
    /// <summary>
    /// 列表视图。
    /// </summary>
    public partial class CustomListView : UserControl
    {
        #region - 选择行 -

        /// <summary>
        /// 选择项下标变更事件。
        /// </summary>
        public event dSelectIndexChanged SelectIndexChanged;

        /// <summary>
        /// 单击列标题事件。
        /// </summary>
        public event dClickColumnHeader ClickColumnHeader;

        /// <summary>
        /// Index 0 is the main selected row for SelectRowIndex and is where the selected-row band
        /// starts when drawn.
        /// </summary>
        private List<int> m_selectRowIndex = new List<int>();

        /// <summary>
        /// 选择项下标列表。
        /// </summary>
        public List<int> SelectRowIndexList
        {
            get { return m_selectRowIndex; }
            set
            {
                // The list is stored as given, so the caller and the control share one list
                // object.
                m_selectRowIndex = value;
                if (SelectIndexChanged != null)
                {
                    SelectIndexChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// 修改/取得选择行下标。
        /// </summary>
        public int SelectRowIndex
        {
            get
            {
                // An empty list reads as -1, which is the same value the setter takes to mean no
                // selection.
                if (m_selectRowIndex.Count <= 0)
                    return -1;
                return m_selectRowIndex[0];
            }
            set
            {
                m_selectRowIndex.Clear();
                // A negative value leaves the list empty but still raises the event; for example,
                // setting -1 makes the getter return -1.
                if (value >= 0)
                {
                    m_selectRowIndex.Add(value);
                    m_isRowSelected = true;
                }
                if (SelectIndexChanged != null)
                {
                    SelectIndexChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// 选择项列表。
        /// </summary>
        public List<int> SelectColumnIndexList
        {
            get { return m_selectColumnIndex; }
            set { m_selectColumnIndex = value; }
        }

        private List<int> m_selectColumnIndex = new List<int>();

        /// <summary>
        /// 修改/取得选择项下标。
        /// </summary>
        public int SelectColumnIndex
        {
            get
            {
                if (m_selectColumnIndex.Count <= 0)
                    return -1;
                return m_selectColumnIndex[0];
            }
            set
            {
                // Unlike the row setter, changing the column selection raises no event.
                m_selectColumnIndex.Clear();
                if (value >= 0)
                {
                    m_selectColumnIndex.Add(value);
                }
            }
        }

        #endregion

        /// <summary>
        /// 是否绘制网格线。
        /// </summary>
        public bool GridLine
        {
            get { return m_isDrawGridLine; }
            set { m_isDrawGridLine = value; }
        }

        private bool m_isDrawGridLine = true;

        /// <summary>
        /// 列表视图。
        /// </summary>
        public CustomListView()
        {
            InitializeComponent();

            // Only on Windows CE is scaleX taken from the screen's working-area width divided by
            // BasicScreenWidth; on other platforms it keeps its field value.
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
                scaleX = Screen.PrimaryScreen.WorkingArea.Width / BasicScreenWidth;

            // Each metric is multiplied by scaleX and then cut to an int; a factor of 1.5 would
            // turn a height of 20 into 30.
            m_titleHeight = (int)(m_titleHeight * scaleX);
            m_scrollerBarWidth = (int)(m_scrollerBarWidth * scaleX);
            m_rowHeight = (int)(m_rowHeight * scaleX);
            m_cellHeight = (int)(m_cellHeight * scaleX);

            m_originalBackColor = this.BackColor;

            // The control handles its own events, so each raise, including those from the
            // selection setters above, runs these handlers.
            this.ClickColumnHeader += OnColumnHeaderClick;
            this.ContentChanged += OnContentChanged;
            this.TitleChanged += OnTitleChanged;
            this.SelectIndexChanged += OnSelectItemsChanged;
            this.HScrollBlockChanged += OnHScrollBlockChanged;
            this.VScrollBlockChanged += OnVScrollBlockChanged;

            // Keeping this value lets OnPaintBackground notice a BackColor change and raise
            // ContentChanged once for it.
            m_lastBackColor = this.BackColor;
        }

        /// <summary>
        /// Frees the cached images and the off-screen Graphics; the control cannot draw again until
        /// the buffer is rebuilt.
        /// </summary>
        public void DisposeByHand() {
            if (m_selectedContentColumnBK != null) {
                m_selectedContentColumnBK.Dispose();
                m_selectedContentColumnBK = null;
            }

            if (m_Bitmap != null) {
                m_Bitmap.Dispose();
                m_Bitmap = null;
            }

            if (m_VScrollerBK != null) {
                m_VScrollerBK.Dispose();
                m_VScrollerBK = null;
            }

            if (m_g != null) {
                m_g.Dispose();
            }

            if (m_HScrollerBK != null) {
                m_HScrollerBK.Dispose();
                m_HScrollerBK = null;
            }

            if (m_contentBack != null) {
                m_contentBack.Dispose();
                m_contentBack = null;
            }

            if (m_titleBK != null) {
                m_titleBK.Dispose();
                m_titleBK = null;
            }
        }

        #region - 绘制 -

        protected override void OnParentChanged(EventArgs e)
        {
            if (m_Bitmap != null) {
                m_Bitmap.Dispose();
            }
            if (m_g != null) {
                m_g.Dispose();
            }
            // Saves these settings in fields so OnPaintBackground can apply them again after a
            // resize.
            m_borderStyle = SoBorderStyle;
            m_isShowScrollbar = IsShowScrollbar;
            m_Bitmap = new Bitmap(this.Width, this.Height);
            m_g = Graphics.FromImage(m_Bitmap);
            m_g.Clear(this.BackColor);
            if (content.Count == 0) {
                if (ContentChanged != null)
                    ContentChanged();
            }
            base.OnParentChanged(e);
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);

            if (m_isSelectingRect) {
                // The top-left corner comes from the smaller coordinates and the size from the
                // absolute differences, so a drag works in any direction: going from (50,40) to
                // (10,70) gives x=10, y=40, width 40, height 30.
                int x = Math.Min(m_mousePoint.X, m_mouseDownPoint.X);
                int y = Math.Min(m_mousePoint.Y, m_mouseDownPoint.Y);
                e.Graphics.DrawRectangle(new Pen(Color.Black), x, y, Math.Abs(m_mousePoint.X - m_mouseDownPoint.X), Math.Abs(m_mousePoint.Y - m_mouseDownPoint.Y));
            }

            if (m_isResizingColumn) {
                Pen pen = new Pen(Color.Black);
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                // The dashed guide runs at the mouse x from the top of the title band down to the
                // bottom of the content area.
                e.Graphics.DrawLine(pen, m_mousePoint.X, m_contentY - m_titleHeight, m_mousePoint.X, m_contentY + GetContentHeight());
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e) {
            if (m_Bitmap == null) {
                m_Bitmap = new Bitmap(this.Width, this.Height);
                m_g.Dispose();
                m_g = Graphics.FromImage(m_Bitmap);
            }

            // A control with zero or negative size draws nothing.
            if (this.Width <= 0 || this.Height <= 0)
                return;

            // When the control size differs from the buffer, the saved settings are applied again
            // and the layout is recalculated before a bitmap of the new size replaces the old one.
            if (m_Bitmap.Width != this.Width || m_Bitmap.Height != this.Height) {
                SoBorderStyle = m_borderStyle;
                IsShowScrollbar = m_isShowScrollbar;
                UpdateLayout();
                m_Bitmap.Dispose();
                m_g.Dispose();
                m_Bitmap = new Bitmap(this.Width, this.Height);
                m_g = Graphics.FromImage(m_Bitmap);
            }

            Brush b = new SolidBrush(BackColor);
            Brush lineBrush = new SolidBrush(Color.Black);

            // A background colour change raises ContentChanged once, and the new colour is
            // remembered so the next paint does not raise it again.
            if (m_lastBackColor != this.BackColor) {
                if (ContentChanged != null)
                    ContentChanged();
                m_lastBackColor = this.BackColor;
            }

            // While dragging, the last frame is shown unchanged and OnPaint adds the overlay.
            if (m_isSelectingRect) {
                e.Graphics.DrawImage(m_Bitmap, 0, 0);
                return;
            }

            if (m_isResizingColumn) {
                e.Graphics.DrawImage(m_Bitmap, 0, 0);
                return;
            }

            // The buffer is cleared to white, not to BackColor.
            m_g.Clear(Color.White);

            if (m_contentBack != null) {
                // The source rectangle starts at the distance between the draw start and the
                // content origin, which picks the scrolled part of the larger content image; with
                // m_contentX 2 and m_drawStartX -98, image column 100 lands on the content's left
                // edge.
                m_g.DrawImage(m_contentBack, m_contentX, m_contentY, new Rectangle(Math.Abs(m_drawStartX - m_contentX),
                    Math.Abs(m_drawStartY - m_contentY), GetContentWidth(), GetContentHeight()), GraphicsUnit.Pixel);
            }

            if (m_isRowSelected && SelectRowIndexList.Count != 0 && m_rowOffsets.Count != 0) {
                // The band is one strip placed at the first listed row's offset, shifted by the
                // scroll and 1 px down; its height is count × rowHeight − 1, so three 20 px rows
                // give 59 px.
                m_g.DrawImage(m_selectedContentColumnBK, m_contentX, m_rowOffsets[SelectRowIndexList[0]] + m_drawStartY + 1, new Rectangle(Math.Abs(m_drawStartX - m_contentX),
                    0, GetContentWidth(), SelectRowIndexList.Count * m_rowHeight - 1), GraphicsUnit.Pixel);
            }

            if (m_isShowTitle && m_titleBK != null) {
                // The title image uses the same horizontal source offset, so the header scrolls
                // sideways with the content.
                m_g.DrawImage(m_titleBK, m_contentX, m_contentY - m_titleHeight, new Rectangle(Math.Abs(m_drawStartX - m_contentX),
                    0, GetContentWidth(), m_titleHeight), GraphicsUnit.Pixel);
            }

            // The tracks and arrows are drawn before the thumbs so the thumbs appear on top of
            // them.
            DrawVScrollBarBK(m_g);
            DrawHScrollBarBK(m_g);
            DrawTriangles(m_g);

            if (m_isShowHScroller && m_HScrollerBK != null) {
                m_g.DrawImage(m_HScrollerBK, GetHScrollerX(), GetContentHeight() + m_contentY, new Rectangle(0, 0, GetHScrollerWidth(), m_scrollerBarWidth), GraphicsUnit.Pixel);
            }

            if (m_isShowVScroller && m_VScrollerBK != null) {
                m_g.DrawImage(m_VScrollerBK, m_contentX + GetContentWidth(), GetVScrollerY(), new Rectangle(0, 0, m_scrollerBarWidth, GetVScrollerHeight()), GraphicsUnit.Pixel);
            }

            if (m_isDrawBorder)
                DrawBorder(m_g, 0, 0, this.Width, this.Height);

            // A single copy puts the finished frame on screen, so the partly drawn buffer is never
            // shown.
            e.Graphics.DrawImage(m_Bitmap, 0, 0);
            b.Dispose();
            lineBrush.Dispose();
        }

        #endregion
    }
}
