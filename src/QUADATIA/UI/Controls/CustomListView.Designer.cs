using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
namespace QUADATIA.UI.Controls
{
	public partial class CustomListView : UserControl
	{
		private delegate void RefreshCallback();
		private delegate void UpdateCallback();
		private delegate void ResetCallback();
		private delegate void RedrawCallback();
		private delegate void ReloadCallback();
		public delegate void dClickColumnHeader(int columnIndex);
		public delegate void dSelectIndexChanged(object sender, EventArgs e);
		public delegate void dItemStateChanged();
		internal static void RemoveIndexAt(object list, int index)
		{
			((List<int>)list).RemoveAt(index);
		}
		internal static void RemoveItemRange(object list, int index, int count)
		{
			((List<CustomListViewItem>)list).RemoveRange(index, count);
		}
		internal static void RemoveIndexRange(object list, int index, int count)
		{
			((List<int>)list).RemoveRange(index, count);
		}
		internal static void FillEllipseOn(object graphics, object brush, int x, int y, int width, int height)
		{
			((Graphics)graphics).FillEllipse((Brush)brush, x, y, width, height);
		}
		internal static void FillRectangleOn(object graphics, object brush, int x, int y, int width, int height)
		{
			((Graphics)graphics).FillRectangle((Brush)brush, x, y, width, height);
		}
		internal static void DisposePen(object pen)
		{
			((Pen)pen).Dispose();
		}
		internal static Color GetBlack()
		{
			Color result = Color.Black;
			return result;
		}
		internal static Color GetGainsboro()
		{
			Color result = Color.Gainsboro;
			return result;
		}
		internal static object GetControlFont(object control)
		{
			object result = ((Control)control).Font;
			return result;
		}
		internal static void DrawTextOn(object graphics, object text, object font, object brush, RectangleF bounds)
		{
			((Graphics)graphics).DrawString((string)text, (Font)font, (Brush)brush, bounds);
		}
		internal static Color GetHighlight()
		{
			Color result = SystemColors.Highlight;
			return result;
		}
		internal static Color GetItemBackColor(object item)
		{
			Color result = ((CustomListViewItem)item).BackColor;
			return result;
		}
		internal static Color GetLightGray()
		{
			Color result = Color.LightGray;
			return result;
		}
		internal static Color GetDarkGray()
		{
			Color result = Color.DarkGray;
			return result;
		}
		internal static Color GetWhiteSmoke()
		{
			Color result = Color.WhiteSmoke;
			return result;
		}
		internal static object GetLeftImage()
		{
			object result = Properties.Resources.left;
			return result;
		}
		internal static object GetRightImage()
		{
			object result = Properties.Resources.right;
			return result;
		}
		internal static object GetUpImage()
		{
			object result = Properties.Resources.up;
			return result;
		}
		internal static object GetDownImage()
		{
			object result = Properties.Resources.down;
			return result;
		}
		internal static int MaxOf(int first, int second)
		{
			int result = Math.Max(first, second);
			return result;
		}
		internal static void DrawImagePart(object graphics, object image, Rectangle destination, Rectangle source, GraphicsUnit unit)
		{
			((Graphics)graphics).DrawImage((Image)image, destination, source, unit);
		}
		internal static void SleepFor(int milliseconds)
		{
			System.Threading.Thread.Sleep(milliseconds);
		}
		internal static DialogResult ShowMessage(object text)
		{
			DialogResult result = MessageBox.Show((string)text);
			return result;
		}
	}
}
