using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace QUADATIA.UI.Controls
{
    /// <summary>
    /// The pieces of CustomListView that its fragments use but none declares. CustomListView.cs
    /// names the state in plain words, CustomListView.2.cs with "m_" names and .3 to .8 under other
    /// names; each piece is declared once (in CustomListView.cs where it is declared there, else
    /// here) and every other name points at it. The other names' helpers point at the helpers of
    /// CustomListView.Designer.cs that do the same.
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

        private static class GDC7XLRHTayoG0ioO6
        {
            public const DragTarget None = DragTarget.None;
            public const DragTarget HScrollBar = DragTarget.HScrollBar;
            public const DragTarget VScrollBar = DragTarget.VScrollBar;
            public const DragTarget ColumnResize = DragTarget.ColumnResize;
            public const DragTarget ItemSelect = DragTarget.ItemSelect;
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

        #region The same state under the fragments' names

        private ref int FbkL408d0m => ref scrollbarWidth;
        private ref int m_scrollerBarWidth => ref scrollbarWidth;
        private ref int JAUXz2KY33 => ref headerHeight;
        private ref int m_titleHeight => ref headerHeight;
        private ref int puULLofmnK => ref rowHeight;
        private ref int m_rowHeight => ref rowHeight;
        private ref int tckLpreUs1 => ref contentTop;
        private ref int m_contentY => ref contentTop;
        private ref int cYmL5kwaKZ => ref contentLeft;
        private ref int m_contentX => ref contentLeft;
        private ref int trVL3i3h6l => ref viewWidth;
        private ref int i1mLBNdS9C => ref viewHeight;
        private ref List<subItem> loWLRdfsoN => ref columns;
        private ref List<CustomListViewItem> Om5LjX46OT => ref items;
        private ref List<CustomListViewItem> content => ref items;
        private ref int RjEL6jLJIZ => ref m_drawStartX;
        private ref int HA2LHtgeAP => ref m_drawStartY;
        private ref int GkcLmbBueG => ref horizontalThumbLength;
        private ref int wcyL2rWf72 => ref verticalThumbLength;
        private ref List<int> dsPL0sG6Yf => ref m_rowOffsets;
        private ref List<int> EmrL1m2LIo => ref m_rowOffsets;
        private ref List<int> z6ZLcf3cco => ref columnRights;
        private ref List<int> wVOLf62e3m => ref m_selectColumnIndex;
        private ref Bitmap IZPLhUr9XB => ref m_contentBack;
        private ref Bitmap SRMLOGhWxK => ref headerImage;
        private ref Bitmap m_titleBK => ref headerImage;
        private ref Bitmap MKLLKILhLY => ref m_selectedContentColumnBK;
        private ref Bitmap af7LSGGlGh => ref m_HScrollerBK;
        private ref Bitmap x0DLMNe3Cw => ref m_VScrollerBK;
        private ref Bitmap m_Bitmap => ref bufferBitmap;
        private ref Bitmap cHAXbgd65d => ref bufferBitmap;
        private ref Graphics m_g => ref bufferGraphics;
        private ref double zA0XtHMj46 => ref widthScale;
        private ref double scaleX => ref widthScale;
        private ref bool R6mLuIE0fk => ref m_isShowHScroller;
        private ref bool iYdLaXTWnv => ref m_isShowVScroller;
        private ref bool sGWLQr7kPi => ref m_isSelectingRect;
        private ref bool l4FLw8sg9c => ref m_isResizingColumn;
        private ref bool BUOLrHb4kI => ref m_isRowSelected;
        private ref bool LW9LxicYgB => ref isDragging;
        private ref bool m_isShowTitle => ref showHeader;
        private ref Point xpgLJuUNRb => ref currentMousePoint;
        private ref Point m_mousePoint => ref currentMousePoint;
        private ref Point T9FLnU48AR => ref mouseDownPoint;
        private ref Point m_mouseDownPoint => ref mouseDownPoint;
        private ref Point ObRLyjraWK => ref lastMousePoint;
        private ref DragTarget g14Lip1eNS => ref dragTarget;
        private ref int mfVLYiP9J0 => ref resizeColumnIndex;
        private ref int QdELExUEEg => ref contentWidth;
        private ref int EqTLgANQHI => ref contentHeight;
        private ref int JsxLUKt9jV => ref horizontalScrollStep;
        private ref BorderStyle aDfLX56Kl2 => ref borderStyle;
        private ref Color tBxLTfm4YE => ref headerBackColor;
        private ref Color GLLLPUWSt5 => ref gridLineColor;
        private ref Color nwQLAL7fmk => ref thumbBackColor;
        private ref Color ObhL91xHUT => ref thumbLineColor;

        private dItemStateChanged IibLvZtyBn => ContentChanged;
        private dItemStateChanged r36LCYVaks => TitleChanged;
        private dItemStateChanged uGELWEOpgT => HScrollBlockChanged;
        private dItemStateChanged paiLIGc43i => VScrollBlockChanged;
        private dSelectIndexChanged q2QXDM1xXD => SelectIndexChanged;

        private List<subItem> FNrX9anjiD() { return columns; }
        private List<CustomListViewItem> PPuXPFye9e() { return items; }
        private int JplXOtF4hb() { return ViewWidth; }
        private int GetContentWidth() { return ViewWidth; }
        private int PkoXMB96LG() { return ViewHeight; }
        private int GetContentHeight() { return ViewHeight; }
        private int oO0XQPKNlo() { return HorizontalThumbPosition; }
        private int GetHScrollerX() { return HorizontalThumbPosition; }
        private void srPXwmmHb2(int value) { HorizontalThumbPosition = value; }
        private int vwSXy24Kp6() { return VerticalThumbPosition; }
        private int GetVScrollerY() { return VerticalThumbPosition; }
        private void gsZXJlPILG(int value) { VerticalThumbPosition = value; }
        private int NJTX1H06Gl() { return HorizontalThumbLength; }
        private int GetHScrollerWidth() { return HorizontalThumbLength; }
        private void kCOXfrB86w(int value) { HorizontalThumbLength = value; }
        private int QjtXN8FrUf() { return VerticalThumbLength; }
        private int GetVScrollerHeight() { return VerticalThumbLength; }
        private void hRDX8oSQXY(int value) { VerticalThumbLength = value; }
        private void QS8XLFj9Rm() { AdjustHeaderSize(); }
        private void HQuXjVWyFx() { AdjustItemSize(); }
        private void C2HXsE0rxj(Point p) { FillIndex(p); }
        private void qXxX2xO0dT(Point start, Point end) { SelectRange(start, end); }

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

        #region The same helpers under the fragments' names

        private static int NwxoZfXlk5reLTR3QsN<T>(List<T> list) { return list.Count; }
        private static int haH7fFXj7Kv79i4BDYJ<T>(List<T> list) { return list.Count; }
        private static int twHn2a77MnPwKuk5mDQ<T>(List<T> list) { return list.Count; }
        private static int REYQXuXRdbPNAqSu0a4<T>(List<T> list) { return list.Count; }
        private static void HL52Y7Xomgy4xmYYXF5<T>(List<T> list) { list.Clear(); }
        private static void HUIVqrXyG01k3gxCaY2<T>(List<T> list) { list.Clear(); }
        private static void xhtc1eXTPoUVBPVAsNY<T>(List<T> list) { list.Clear(); }
        private static int ShjnSPXn65B3xEs4Ylp(int value) { return Math.Abs(value); }
        private static int IUjtHeXiK4fbyfbhp5N(MouseEventArgs e) { return e.X; }
        private static int sW7UCjX95CAKgMEnKma(MouseEventArgs e) { return e.Y; }
        private static MouseButtons NUnyyFXgo7n61ga7pCg() { return Control.MouseButtons; }
        private static bool AxRnH5XAaSMhsAV0pZN(Point a, Point b) { return a == b; }
        private static bool ar7qsHXCodeaQ2diNb7(Color a, Color b) { return a != b; }
        private static int cEiTMkXeuVoFGRKB3Hf(subItem column) { return column.Width; }
        private static void YMNLu8XpKDTX95eZu7y(subItem column, int width) { column.Width = width; }
        private static string K8AIXB7177Btnj91GWn(subItem column) { return column.Text; }
        private static void vvsN0m7suiJpubxpYfg(subItem column, string text) { column.Text = text; }
        private static string GjvPhO7vqCNBeqwZKHC(Item cell) { return cell.Text; }
        private static void p6pGiW7IhkZPKJTRil2(Item cell, string text) { cell.Text = text; }
        private static object ymGo3J7Xa57MNhZEHrf(string a, string b) { return string.Concat(a, b); }
        private static int vVX7BrXaOAN56vt3HaM(Control control) { return control.Width; }
        private static void HWwI5LXx0bwvWcCNukr(Control control) { control.Invalidate(); }
        private static void fixkURXk1OoBBJHm47r(Control control) { control.Invalidate(); }
        private static void wsQggAXNismdKs3sEIU(dItemStateChanged handler) { handler(); }
        private static void Yx2N8SXKyqTo8g5ivQv(dItemStateChanged handler) { handler(); }
        private static void mnG0d8XzDbrn5frZHXS(dItemStateChanged handler) { handler(); }
        private static void QS2Tdh7PyhhygdY6kSM(dItemStateChanged handler) { handler(); }
        private static void tGvogOXbW3stXfqimT3(dSelectIndexChanged handler, object sender, EventArgs e) { handler(sender, e); }
        private static void A1Ds9m7eRpeXkCsDOCU(Graphics g, Brush brush, int x, int y, int width, int height) { FillEllipseOn(g, brush, x, y, width, height); }
        private static Color hpXHs57FpauhbLdBmWM(CustomListViewItem item) { return GetItemBackColor(item); }
        private static Color BNOaVFXUm3RQXTeS7WY() { return GetBlack(); }
        private static Color DkBCHv7jpOK8gyeQ0WP() { return GetBlack(); }
        private static Color TXBykr7BUd8dN2Ty2ww() { return GetHighlight(); }
        private static Color FqCD8UXFx7byrWPRpSI() { return GetDarkGray(); }
        private static Color N3KstB7SmCyUGlXhkQV() { return GetDarkGray(); }
        private static Color V6gnY77Dx1vxmPZGODN() { return GetLightGray(); }
        private static Color xwul5d7RTL63QgcGos6() { return GetGainsboro(); }
        private static Color dDSnoa7rRPIYc4Nrna2() { return GetWhiteSmoke(); }
        private static Color rsTepoXW8l4QfnEJmIx() { return GetWhiteSmoke(); }
        private static Image Tg2HoP7q2RHCoF1Jcfp() { return (Image)GetLeftImage(); }
        private static Image o5H7HO7MgticvhSGq0A() { return (Image)GetRightImage(); }
        private static Image vDta397fPcRGvCaYY4H() { return (Image)GetUpImage(); }
        private static Image u2Md3y7YG2CTYY6mJJU() { return (Image)GetDownImage(); }

        private void ogR1x6XQMG9R4LcRaFp(Control control, MouseEventArgs e) { base.OnMouseMove(e); }
        private void ItuCYmXh0c9APrecQFE(Control control, MouseEventArgs e) { base.OnMouseUp(e); }
        private void qDZbOw7H7udv0XtO1qj(Control control, EventArgs e) { base.OnClick(e); }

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
