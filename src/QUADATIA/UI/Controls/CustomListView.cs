/*
 * Keeps the layout state of a list control that has a column header, rows of items and its own
 * scrollbars, and forwards some event subscriptions. Assigning zItems or zColItems stores the rows
 * or columns and derives the vertical or horizontal thumb length from how far the content
 * overflows the visible area. SoBorderStyle sets the border thickness and from it derives the
 * content origin, the visible view size and the starting thumb positions. The ViewWidth and
 * ViewHeight setters recompute thumb lengths whenever the visible size changes, and the thumb
 * setters clamp every value they receive.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QUADATIA.UI.Controls
{
    public partial class CustomListView : UserControl
    {
        private IContainer components;

        #region Basic  

        #region 设计视图视图
        /// <summary>
        /// Standard dispose pattern: the container is released only when disposing is true, because
        /// a finalizer call must not touch other managed objects; the base class is still told in
        /// both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the container that Dispose later releases; until this runs, components is null
        /// and Dispose skips it.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
        }
        #endregion
         
        /// <summary>
        /// Public and static, so one value is shared by every instance and any code may change it.
        /// </summary>
        public static double BasicScreenWidth = 240;
        /// <summary>
        /// Multiplier applied to each column width when zColItems is assigned; at 1.0 widths pass
        /// through unchanged.
        /// </summary>
        private double widthScale = 1.0;

        private Graphics bufferGraphics;

        private Bitmap bufferBitmap;

        /// <summary>
        /// Header strip height in pixels; SoBorderStyle and zItems subtract it when sizing the
        /// content area.
        /// </summary>
        private int headerHeight = 15;

        /// <summary>
        /// Thickness of each scrollbar, also used as the size of its end buttons in the thumb range
        /// limits.
        /// </summary>
        private int scrollbarWidth = 10;

        private BorderStyle borderStyle;

        private int rowHeight = 15;

        private List<CustomListViewItem> items = new List<CustomListViewItem>();

        private List<subItem> columns = new List<subItem>();

        private Color gridLineColor = Color.LightGray;

        private bool showGridLines = true;

        private int viewWidth;

        private int viewHeight;

        /// <summary>
        /// Stays 5 until SoBorderStyle is assigned, which replaces it with 2, 1 or 0.
        /// </summary>
        private int borderWidth = 5;

        /// <summary>
        /// Y offset where rows start, equal to the header height plus the border width.
        /// </summary>
        private int contentTop;

        private int contentLeft;

        private int scrollAreaTop;

        private bool showScrollbar;

        private int horizontalThumbLength;

        private int verticalThumbLength;

        private int firstVisibleIndex;

        private int horizontalThumbPosition;

        private int verticalThumbPosition;

        private CustomListView.DragTarget dragTarget;

        private List<int> columnLefts;

        private List<int> columnRights = new List<int>();

        private int selectedIndex;

        private Point mouseDownPoint;

        private Point lastMousePoint;

        private Point currentMousePoint;

        private bool isMouseDown;

        private bool isDragging;

        private Color headerBackColor = Color.Gainsboro;

        private Color headerForeColor;

        private Color selectedBackColor;
        
        private Color selectedForeColor;
        
        private Bitmap headerImage;
        private Bitmap scrollTrackImage;
        private Bitmap scrollThumbImage;
        private Bitmap scrollUpImage;
        private Bitmap scrollDownImage;
        private int hoverRowIndex;
        private int hoverColumnIndex;

        private List<int> selectedIndices;

        private List<int> checkedIndices;

        private CustomListView.dItemClick itemClickHandler;

        private CustomListView.dItemDoubleClick itemDoubleClickHandler;

        private CustomListView.dColumnResize columnResizeHandler;

        private CustomListView.dScrollChanged scrollChangedHandler;

        private bool allowColumnResize = true;

        private bool allowColumnClick = true;

        private bool fullRowSelect = true;

        private bool multiSelect;

        private bool showCheckBoxes;

        private BorderStyle headerBorderStyle;

        private bool showHeader = true;

        public event CustomListView.dClickColumnHeader ClickColumnHead
        {
            // The same event as ClickColumnHeader, which the control raises.
            add
            {
                ClickColumnHeader += value;
            }
            remove
            {
                ClickColumnHeader -= value;
            }
        }

        private CustomListView.dClickColumnHeader clickColumnHeadHandler;
        
        public event CustomListView.dSelectIndexChanged SelectedIndexChanged
        {
            // The same event as SelectIndexChanged, which the control raises.
            add
            {
                SelectIndexChanged += value;
            }
            remove
            {
                SelectIndexChanged -= value;
            }
        }

        private CustomListView.dSelectIndexChanged selectedIndexChangedHandler;
        
        private event CustomListView.dItemClick ItemClick
        {
            add
            {
                // Delegate.Combine returns the new handler alone when the field is still null, so
                // the first subscription needs no special case.
                itemClickHandler = (CustomListView.dItemClick)Delegate.Combine(itemClickHandler, value);
            }
            remove
            {
                // Removing the last handler leaves the field null, so it must be null-checked
                // before any invoke.
                itemClickHandler = (CustomListView.dItemClick)Delegate.Remove(itemClickHandler, value);
            }
        }

        private event CustomListView.dItemDoubleClick ItemDoubleClick
        {
            add
            {
                itemDoubleClickHandler = (CustomListView.dItemDoubleClick)Delegate.Combine(itemDoubleClickHandler, value);
            }
            remove
            {
                itemDoubleClickHandler = (CustomListView.dItemDoubleClick)Delegate.Remove(itemDoubleClickHandler, value);
            }
        }

        private event CustomListView.dColumnResize ColumnResize
        {
            add
            {
                columnResizeHandler = (CustomListView.dColumnResize)Delegate.Combine(columnResizeHandler, value);
            }
            remove
            {
                columnResizeHandler = (CustomListView.dColumnResize)Delegate.Remove(columnResizeHandler, value);
            }
        }

        private event CustomListView.dScrollChanged ScrollChanged
        {
            add
            {
                scrollChangedHandler = (CustomListView.dScrollChanged)Delegate.Combine(scrollChangedHandler, value);
            }
            remove
            {
                scrollChangedHandler = (CustomListView.dScrollChanged)Delegate.Remove(scrollChangedHandler, value);
            }
        }

        /// <summary>
        /// The order of steps matters: borderWidth and contentTop are set before the view size, and
        /// the view size is set before the thumb positions, because each thumb position setter
        /// clamps against these values. Example with Fixed3D, width 240 and the default sizes:
        /// ViewWidth = 240 - (4 + 10) = 226, and the vertical position 17 - 15 + 10 = 12 is kept.
        /// </summary>
        public BorderStyle SoBorderStyle
        {
            get
            {
                return borderStyle;
            }
            set
            {
                borderStyle = value;
                if (borderStyle == BorderStyle.Fixed3D)
                {
                    borderWidth = 2;
                    contentTop = headerHeight + 2;
                    ViewWidth = Width - (4 + scrollbarWidth);
                    ViewHeight = Height - (headerHeight + 4 + scrollbarWidth);
                }
                else if (borderStyle == BorderStyle.FixedSingle)
                {
                    borderWidth = 1;
                    contentTop = headerHeight + 1;
                    ViewWidth = Width - (2 + scrollbarWidth);
                    ViewHeight = Height - (headerHeight + 2 + scrollbarWidth);
                }
                else
                {
                    // With no border the vertical start works out to 15 - 15 + 10 = 10, which the
                    // setter raises to its lower limit of 11.
                    borderWidth = 0;
                    contentTop = headerHeight;
                    ViewWidth = Width - scrollbarWidth;
                    ViewHeight = Height - (headerHeight + scrollbarWidth);
                }
                contentLeft = borderWidth;
                scrollAreaTop = contentTop;
                // This value equals the lower limit of the horizontal position setter, so the
                // thumb starts at the left end of its track.
                HorizontalThumbPosition = borderWidth + scrollbarWidth;
                VerticalThumbPosition = contentTop - headerHeight + scrollbarWidth;
            }
        }

        /// <summary>
        /// Thumb length never drops below 10 pixels, so the computed 0 for content that needs no
        /// scrolling is stored as 10.
        /// </summary>
        private int VerticalThumbLength
        {
            get
            {
                return verticalThumbLength;
            }
            set
            {
                if (value >= 10)
                {
                    verticalThumbLength = value;
                }
                else
                {
                    verticalThumbLength = 10;
                }
            }
        }

        private int HorizontalThumbLength
        {
            get
            {
                return horizontalThumbLength;
            }
            set
            {
                if (value >= 10)
                {
                    horizontalThumbLength = value;
                }
                else
                {
                    horizontalThumbLength = 10;
                }
            }
        }

        /// <summary>
        /// Keeps the thumb between the up button (scrollbarWidth + 1) and the bottom of the view
        /// minus the down button and the thumb length. Values above that range are stored as the
        /// upper limit plus one.
        /// </summary>
        private int VerticalThumbPosition
        {
            get
            {
                return verticalThumbPosition;
            }
            set
            {
                if (value < scrollbarWidth + 1)
                {
                    verticalThumbPosition = scrollbarWidth + 1;
                }
                else if (value <= contentTop + ViewHeight - scrollbarWidth - VerticalThumbLength)
                {
                    verticalThumbPosition = value;
                }
                else
                {
                    verticalThumbPosition = contentTop + ViewHeight - scrollbarWidth - VerticalThumbLength + 1;
                }
            }
        }

        /// <summary>
        /// Clamps to the track between the two end buttons; unlike the vertical setter, the upper
        /// limit does not subtract the thumb length.
        /// </summary>
        private int HorizontalThumbPosition
        {
            get
            {
                return horizontalThumbPosition;
            }
            set
            {
                if (value < borderWidth + scrollbarWidth)
                {
                    horizontalThumbPosition = borderWidth + scrollbarWidth;
                }
                else if (value <= borderWidth + ViewWidth - scrollbarWidth)
                {
                    horizontalThumbPosition = value;
                }
                else
                {
                    horizontalThumbPosition = borderWidth + ViewWidth - scrollbarWidth;
                }
            }
        }

        #endregion
        #region Column
        /// <summary>
        /// The getter returns a new array, so adding to or removing from that array leaves the list
        /// unchanged, but the item objects themselves are shared.
        /// </summary>
        public CustomListViewItem[] zItems
        {
            get
            {
                return items.ToArray();
            }
            set
            {
                items.Clear();
                items.AddRange(value);
                // Example: 20 rows at 15 px give 300 px of content, more than a 100 px view, so
                // the length is 100 * (100 + 15 - 20) / 300 = 31 after integer division.
                if (value.Length * rowHeight > viewHeight && value.Length * rowHeight > 0)
                {
                    VerticalThumbLength = viewHeight * (viewHeight + headerHeight - 2 * scrollbarWidth) / (value.Length * rowHeight);
                }
                else
                {
                    VerticalThumbLength = 0;
                }
            }
        }

        private List<CustomListViewItem> ItemList
        {
            get
            {
                return items;
            }
        }
        #endregion

        #region ColumnItems
        /// <summary>
        /// Each assignment multiplies the Width of the passed subItem objects themselves, so
        /// passing the same objects again applies widthScale again.
        /// </summary>
        public subItem[] zColItems
        {
            get
            {
                return columns.ToArray();
            }
            set
            {
                columns.Clear();
                foreach (subItem column in value)
                {
                    column.Width = (int)(column.Width * widthScale);
                    columns.Add(column);
                }
                int totalWidth = 0;
                // Sums over the already scaled widths, because the first loop wrote the scaled
                // value back into each object.
                foreach (subItem column in value)
                {
                    totalWidth += column.Width;
                }
                // Example: widths 100, 80 and 90 total 270 against a 226 px view, giving 226 * 206
                // / 270 = 172.
                if (totalWidth > viewWidth && totalWidth > 0)
                {
                    HorizontalThumbLength = viewWidth * (viewWidth - 2 * scrollbarWidth) / totalWidth;
                }
                else
                {
                    HorizontalThumbLength = 0;
                }
                // Runs only after the column list and the thumb length are updated, then
                // Invalidate asks for a repaint with the new layout.
                ArrangeColumns();
                Invalidate();
            }
        }

        private List<subItem> ColumnList
        {
            get
            {
                return columns;
            }
        }
        #endregion

        #region 滚动条
        public bool IsShowScrollbar
        {
            get
            {
                return showScrollbar;
            }
            set
            {
                // The view is resized only on an actual change, so assigning the same value twice
                // does not shrink the view twice; both setters then recompute the thumb lengths.
                if (showScrollbar != value)
                {
                    if (value)
                    {
                        ViewHeight = ViewHeight - scrollbarWidth;
                        ViewWidth = ViewWidth - scrollbarWidth;
                    }
                    else
                    {
                        ViewHeight = ViewHeight + scrollbarWidth;
                        ViewWidth = ViewWidth + scrollbarWidth;
                    }
                }
                showScrollbar = value;
            }
        }

        private int ViewWidth
        {
            get
            {
                return viewWidth;
            }
            set
            {
                // Stored before the loop because the length formula reads viewWidth.
                viewWidth = value;
                int totalWidth = 0;
                foreach (subItem column in columns)
                {
                    totalWidth += column.Width;
                }
                if (totalWidth > viewWidth && totalWidth > 0)
                {
                    // The thumb length scales with the share of the total column width that is
                    // visible; a 0 result from integer division is raised to 10 by
                    // HorizontalThumbLength.
                    HorizontalThumbLength = viewWidth * (viewWidth - 2 * scrollbarWidth) / totalWidth;
                }
                else
                {
                    HorizontalThumbLength = 0;
                }
            }
        }

        private int ViewHeight
        {
            get
            {
                return viewHeight;
            }
            set
            {
                // Stored first because the overflow check below reads viewHeight.
                viewHeight = value;
                if (items.Count * rowHeight > viewHeight && items.Count * rowHeight > 0)
                {
                    // Uses the plain ratio view squared over content height, unlike the zItems
                    // setter: a 100 px view over 300 px of rows gives 100 * 100 / 300 = 33.
                    VerticalThumbLength = viewHeight * viewHeight / (items.Count * rowHeight);
                }
                else
                {
                    VerticalThumbLength = 0;
                }
            }
        }

        #endregion
    }
}
