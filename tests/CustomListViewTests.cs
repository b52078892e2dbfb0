using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using QUADATIA.UI.Controls;
using Xunit;

namespace QUADATIA.Tests
{
    /// <summary>
    /// CustomListView (006) as one control: columns, rows, selection, scrolling, keys, drags.
    /// </summary>
    public class CustomListViewTests : IDisposable
    {
        // Layout of the list below: a 1-pixel border, a 15-pixel header and rows, 10-pixel bars.
        const int ContentTop = 16, RowHeight = 15;

        readonly Form form = new Form { ClientSize = new Size(400, 300) };
        readonly CustomListView list = new CustomListView { Size = new Size(300, 200) };

        public CustomListViewTests()
        {
            form.Controls.Add(list);
            list.SoBorderStyle = BorderStyle.FixedSingle;
            list.IsShowScrollbar = true;
            list.AddColHeader(new List<subItem> { new subItem("Name", 80), new subItem("North", 110), new subItem("East", 110), new subItem("Height", 80) });
            List<CustomListViewItem> rows = new List<CustomListViewItem>();
            for (int i = 0; i < 30; i++)
            {
                CustomListViewItem row = new CustomListViewItem();
                row.Add("P" + i);
                row.Add((3000 + i).ToString());
                row.Add((500 + i).ToString());
                row.Add("10");
                rows.Add(row);
            }
            list.Add(rows);
        }

        public void Dispose()
        {
            Hold(MouseButtons.None);
            form.Dispose();
        }

        /// <summary>The pointer's button state as the X driver reports it to Control.MouseButtons.</summary>
        static void Hold(MouseButtons buttons)
        {
            typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11")
                .GetField("MouseState", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, buttons);
        }

        void Mouse(string name, int x, int y)
        {
            typeof(Control).GetMethod("OnMouse" + name, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(list, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }

        void Click(int x, int y)
        {
            Mouse("Down", x, y);
            Mouse("Up", x, y);
        }

        void Drag(int x1, int y1, int x2, int y2)
        {
            Hold(MouseButtons.Left);
            Mouse("Down", x1, y1);
            Mouse("Move", (x1 + x2) / 2, (y1 + y2) / 2);
            Mouse("Move", x2, y2);
            Hold(MouseButtons.None);
            Mouse("Up", x2, y2);
        }

        static CustomListViewItem Row(string name)
        {
            CustomListViewItem row = new CustomListViewItem(name);
            row.Add("0");
            row.Add("0");
            row.Add("0");
            return row;
        }

        static int RowY(int visibleRow)
        {
            return ContentTop + visibleRow * RowHeight + 7;
        }

        [Fact]
        public void RowsAndColumnsAreAddedReadAndRemoved()
        {
            Assert.Equal(30, list.LvItemCount);
            Assert.Equal("North", list[1]);
            Assert.Equal("3002", list[2, 1]);
            list[2, 1] = "x";
            list[1] = "N";
            Assert.Equal("x", list[2, 1]);
            Assert.Equal("N", list[1]);
            CustomListViewItem first = Row("first"), last = Row("last");
            list.Insert(0, first);
            list.Insert(-1, last);
            Assert.Equal("first", list[0, 0]);
            Assert.Equal("last", list[31, 0]);
            list.Remove(first);
            list.RemoveAt(0);
            Assert.Equal("P1", list[0, 0]);
            list.SelectRowIndex = 3;
            list.RemoveRange(0, 20);
            Assert.Equal(-1, list.SelectRowIndex);
            list.ItemsClear();
            Assert.Equal(0, list.LvItemCount);
            list.ColClear();
            Assert.Throws<ArgumentOutOfRangeException>(() => list[0]);
        }

        [Fact]
        public void ClickSelectsTheRowAndHeaderClickGivesTheColumn()
        {
            int selected = 0, publicSelected = 0, column = -1, publicColumn = -1;
            list.SelectIndexChanged += (s, e) => selected++;
            list.SelectedIndexChanged += (s, e) => publicSelected++;
            list.ClickColumnHeader += c => column = c;
            list.ClickColumnHead += c => publicColumn = c;
            Click(40, RowY(3));
            Assert.Equal(3, list.SelectRowIndex);
            Assert.Equal(0, list.SelectColumnIndex);
            Assert.True(selected > 0);
            Assert.Equal(selected, publicSelected);
            Click(120, 8);
            Assert.Equal(1, column);
            Assert.Equal(1, publicColumn);
        }

        [Fact]
        public void KeysMoveTheSelectionAndScrollItIntoView()
        {
            list.SelectRowIndex = 0;
            for (int i = 0; i < 20; i++)
                list.MoveDown(list, EventArgs.Empty);
            list.MoveUp(list, EventArgs.Empty);
            Assert.Equal(19, list.SelectRowIndex);
            // Row 19 is now in view, so the first visible row is no longer row 0.
            Click(40, RowY(0));
            Assert.True(list.SelectRowIndex > 0);
            Click(70, RowY(0));
            Assert.Equal(0, list.SelectColumnIndex);
            list.MoveRight(list, EventArgs.Empty);
            Click(70, RowY(0));
            Assert.Equal(1, list.SelectColumnIndex);
            list.MoveLeft(list, EventArgs.Empty);
            Click(70, RowY(0));
            Assert.Equal(0, list.SelectColumnIndex);
        }

        [Fact]
        public void DraggingAColumnEdgeResizesTheColumn()
        {
            Drag(81, 8, 121, 8);
            Assert.Equal(120, list.zColItems[0].Width);
        }

        [Fact]
        public void DraggingOverRowsSelectsThem()
        {
            List<int> seen = null;
            list.SelectIndexChanged += (s, e) => seen = new List<int>(list.SelectRowIndexList);
            Drag(40, RowY(2), 200, RowY(5));
            Assert.Equal(new[] { 2, 3, 4, 5 }, list.SelectRowIndexList);
            Assert.Equal(list.SelectRowIndexList, seen);
        }

        [Fact]
        public void DraggingTheThumbScrollsTheRows()
        {
            // The vertical thumb sits right of the rows, just below the header.
            Drag(284, ContentTop + 5, 284, ContentTop + 80);
            Click(40, RowY(0));
            Assert.True(list.SelectRowIndex > 5);
        }

        [Fact]
        public void SelectedRowsAreDrawnFromTheCachedImages()
        {
            list.SelectRowIndex = 4;
            Bitmap drawn = new Bitmap(300, 200);
            list.DrawToBitmap(drawn, new Rectangle(0, 0, 300, 200));
            Assert.Equal(SystemColors.Highlight.ToArgb(), drawn.GetPixel(60, RowY(4) + 2).ToArgb());
            Assert.NotEqual(SystemColors.Highlight.ToArgb(), drawn.GetPixel(60, RowY(6)).ToArgb());
        }
    }
}
