/*
 * A Windows Forms map control that draws a dashed grid, a scale bar and caller-supplied layers
 * into a cached bitmap. On each background paint it combines that cache, the current-position
 * cursor, drag feedback and a border into a screen buffer. A press and release of the mouse is
 * read according to CurrentDragMode: the view pans, zooms to the dragged rectangle, or raises
 * DragSelect with the rectangle in survey coordinates. Converter holds the center and scale used
 * by every conversion. After each view change, UpdateSurveyBound recomputes the visible bounds and
 * InvalidBackground marks the cache stale, so the grid is rebuilt only when needed. Nothing is
 * built until the window handle exists.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using QUADATIA.Data;
using QUADATIA.UI.Drawing;
using QUADATIA.UI.Properties;

namespace QUADATIA.UI.Controls
{
	/// <summary>
	/// 程序中的地图控件。
	/// </summary>
	public class QUADATIAMapCE : Control
	{
		#region 变量

		/// <summary>
		/// 窗口控件的容器
		/// </summary>
		private IContainer components;

		/// <summary>
		/// Backing field for BorderStyle, read by UpdateBackgroundBorder each time a frame is
		/// built.
		/// </summary>
		private CustomBorderStyle1 m_BorderStyle = CustomBorderStyle1.Single;

		/// <summary>
		/// 屏幕绘制缓存
		/// </summary>
		private Bitmap graphicBuffer;

		/// <summary>
		/// 背景缓存
		/// </summary>
		private Bitmap graphicCached;

		/// <summary>
		/// 选择区域缓存
		/// </summary>
		private Bitmap graphicOverlay;

		#region 视口转换器

		/// <summary>
		/// 视口转换器
		/// </summary>
		private ScreenPointConvertor m_Converter;

		#endregion

		#region 拖拽

		/// <summary>
		/// 拖拽模式
		/// </summary>
		public enum DragMode
		{
			/// <summary>
			/// 平移
			/// </summary>
			Move,

			/// <summary>
			/// 放大
			/// </summary>
			ZoomIn,

			/// <summary>
			/// 缩小
			/// </summary>
			ZoomOut,

			/// <summary>
			/// 选择区域
			/// </summary>
			Select
		}

		/// <summary>
		/// 背景缓存是否有效
		/// </summary>
		private bool isBackgroundValid;

		/// <summary>
		/// 当前拖拽模式
		/// </summary>
		private DragMode mCurrentDragMode = DragMode.Move;

		/// <summary>
		/// 鼠标左键是否按下
		/// </summary>
		private bool IsMouseDown;

		/// <summary>
		/// 鼠标按下时的客户区位置
		/// </summary>
		private Point mMouseDownPoint;

		/// <summary>
		/// 鼠标按下时的屏幕位置
		/// </summary>
		private Point mMouseDownScreenPoint;

		/// <summary>
		/// 拖拽选择完成回调
		/// </summary>
		/// <param name="L">左边界</param>
		/// <param name="T">上边界</param>
		/// <param name="R">右边界</param>
		/// <param name="B">下边界</param>
		/// <param name="W">宽度</param>
		/// <param name="H">高度</param>
		public delegate void DragSelectHandler(double L, double T,
			double R, double B, double W, double H);

		/// <summary>
		/// 拖拽选择完成事件
		/// </summary>
		public event DragSelectHandler DragSelect;

		#endregion

		#region 颜色

		/// <summary>
		/// 选择区域的填充色
		/// </summary>
		private Color fillVectorColor;

		/// <summary>
		/// 网格线颜色
		/// </summary>
		private Color gridLineColor;

		/// <summary>
		/// 平移图标的透明色
		/// </summary>
		static private Color move16KeyColor = Color.Orange;

		/// <summary>
		/// 灰色平移图标的透明色
		/// </summary>
		static private Color move16GrayKeyColor = Color.Orange;

		/// <summary>
		/// One ImageAttributes shared by every instance and by the static cursor drawer; each use
		/// sets its color key just before drawing, so the key left by an earlier draw has no
		/// effect.
		/// </summary>
		private static ImageAttributes attr = new ImageAttributes();

		#endregion

		#region 绘制状态

		/// <summary>
		/// 窗口句柄是否已创建
		/// </summary>
		private bool isHandleCreated;

		/// <summary>
		/// Font for the scale-bar label, created in both constructors.
		/// </summary>
		private Font bgMessageFont;

		#endregion

		#region 统计视口大小

		/// <summary>
		/// Survey-coordinate bounds of the visible area, filled by UpdateSurveyBound from the
		/// client corners (0,0) and (Width,Height); whether Top is below or above Bottom depends on
		/// the converter's axis direction.
		/// </summary>
		private double mScreenSurveyLeft;
		private double mScreenSurveyTop;
		private double mScreenSurveyRight;
		private double mScreenSurveyBottom;

		#endregion

		#region 绘制事件

		/// <summary>
		/// 绘制背景时要用到的任务处理器
		/// </summary>
		public event DrawObjectHandler DrawBackground;

		/// <summary>
		/// 绘制当前位置时要用到的任务处理器
		/// </summary>
		public event DrawObjectHandler DrawCurrentCursor;

		#endregion

		#endregion

		#region 构造函数和析构函数

		#region Dispose

		/// <summary>
		/// 清除正在使用的所有资源。
		/// </summary>
		/// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
		[System.Diagnostics.DebuggerHidden]
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			// Base disposal runs whether or not managed resources are being released.
			base.Dispose(disposing);
		}

		#endregion

		#region 初始化控件

		/// <summary>
		/// 初始化所有控件
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		#endregion

		#region QUADATIAMapCE

		/// <summary>
		/// 初始化 <see cref="QUADATIAMapCE"/> 类的新实例。
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		public QUADATIAMapCE()
		{
			BorderStyle = CustomBorderStyle1.Single;
			// Each control gets its own converter; the setter is private, so the object is never
			// replaced, but zoom and pan change its properties.
			Converter = new ScreenPointConvertor();
			mMouseDownPoint = new Point();
			mMouseDownScreenPoint = new Point();
			fillVectorColor = Color.White;
			gridLineColor = Color.LightGray;
			bgMessageFont = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Regular);
			InitializeComponent();
			// Runs last because SetColor overwrites the default fill and grid colors set just
			// above with values derived from the current BackColor.
			SetColor(BackColor);
		}

		/// <summary>
		/// 用指定的容器创建一个新的 <see cref="QUADATIAMapCE"/> 类的新实例
		/// </summary>
		/// <param name="container">窗口控件的容器</param>
		[System.Diagnostics.DebuggerStepThrough()]
		public QUADATIAMapCE(IContainer container)
		{
			BorderStyle = CustomBorderStyle1.Single;
			Converter = new ScreenPointConvertor();
			mMouseDownPoint = new Point();
			mMouseDownScreenPoint = new Point();
			fillVectorColor = Color.White;
			gridLineColor = Color.LightGray;
			bgMessageFont = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Regular);
			(container).Add(this);
			InitializeComponent();
			SetColor(BackColor);
		}

		#endregion

		#endregion

		#region 绘制操作

		#region 绘制背景

		/// <summary>
		/// 引发 <see cref="Control.PaintBackground"/> 事件。
		/// </summary>
		/// <param name="e">事件参数。</param>
		[System.Diagnostics.DebuggerStepThrough()]
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// Keeps the converter's client size equal to the control's before the frame is built;
			// properties are assigned only when they differ.
			if (Converter.ParentWidth != Width)
				Converter.ParentWidth = Width;
			if (Converter.ParentHeight != Height)
				Converter.ParentHeight = Height;

			UpdateBackground();
			// The fully composed frame, border and drag feedback included, is copied to the screen
			// in one call.
			e.Graphics.DrawImage(graphicBuffer, 0, 0);
		}

		/// <summary>
		/// 引发 <see cref="Control.MouseDown"/> 事件。
		/// </summary>
		/// <param name="e">事件参数。</param>
		[System.Diagnostics.DebuggerStepThrough()]
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// The screen position feeds the click test in OnMouseUp; the client position below
			// feeds the drag geometry.
			mMouseDownScreenPoint = Control.MousePosition;
			// True only when the left button alone is held; this flag gates the drag feedback
			// drawn by UpdateBackgroundMisc.
			IsMouseDown = Control.MouseButtons == MouseButtons.Left;
			mMouseDownPoint.X = e.X;
			mMouseDownPoint.Y = e.Y;
			base.OnMouseDown(e);
			this.Invalidate();
		}

		/// <summary>
		/// 引发 <see cref="Control.MouseMove"/> 事件。
		/// </summary>
		/// <param name="e">事件参数。</param>
		[System.Diagnostics.DebuggerStepThrough()]
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			// Only left-button moves repaint, so the feedback follows the pointer during a drag.
			if (e.Button == MouseButtons.Left)
				this.Invalidate();
		}

		/// <summary>
		/// 引发 <see cref="Control.MouseUp"/> 事件。
		/// </summary>
		/// <param name="e">事件参数。</param>
		[System.Diagnostics.DebuggerStepThrough()]
		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Cleared first so the repaint triggered below no longer draws drag feedback.
			this.IsMouseDown = false;
			base.OnMouseUp(e);

			DoublePoint downXY, upXY;
			downXY = new DoublePoint();
			upXY = new DoublePoint();

			// A release at the press point changes no view and only repaints; the click test at
			// the end still runs.
			if (mMouseDownPoint.X == e.X && mMouseDownPoint.Y == e.Y)
			{
				this.Invalidate();
			}
			else
			{
				// In zoom and select modes, a purely horizontal or vertical drag returns here,
				// skipping the view change, the invalidation and the click test; this also keeps a
				// zero width or height out of the zoom division.
				if ((mMouseDownPoint.X == e.X || mMouseDownPoint.Y == e.Y)
					&& DragMode.Move != CurrentDragMode)
					return;

				// Both ends are converted before the view changes, so the cases below work in the
				// old survey coordinates.
				Converter.ToSurveyPoint(mMouseDownPoint.X, mMouseDownPoint.Y,
					ref downXY.X, ref downXY.Y);
				Converter.ToSurveyPoint(e.X, e.Y,
					ref upXY.X, ref upXY.Y);

				switch (CurrentDragMode)
				{
					case DragMode.ZoomIn:
						// Multiplies by the smaller ratio of control size to box size so the whole
						// box fits. Example: a 600x400 control and a 150x200 box give ratios 4 and
						// 2, so the scale doubles and the center moves to the box midpoint.
						Converter.Scale *= Math.Min(Width / (double)Math.Abs(mMouseDownPoint.X - e.X),
							Height / (double)Math.Abs(mMouseDownPoint.Y - e.Y));
						Converter.CenterX = (upXY.X + downXY.X) / 2;
						Converter.CenterY = (upXY.Y + downXY.Y) / 2;
						UpdateSurveyBound();
						break;
					case DragMode.ZoomOut:
						// Divides by the larger ratio; the same 150x200 box in a 600x400 control
						// divides the scale by 4.
						Converter.Scale /= Math.Max(Width / (double)Math.Abs(mMouseDownPoint.X - e.X),
							Height / (double)Math.Abs(mMouseDownPoint.Y - e.Y));
						Converter.CenterX = (upXY.X + downXY.X) / 2;
						Converter.CenterY = (upXY.Y + downXY.Y) / 2;
						UpdateSurveyBound();
						break;
					case DragMode.Move:
						// The center moves against the drag, so the survey point under the press
						// ends up under the release; a drag spanning +5 survey units in X lowers
						// CenterX by 5.
						Converter.CenterX -= (upXY.X - downXY.X);
						Converter.CenterY -= (upXY.Y - downXY.Y);
						UpdateSurveyBound();
						break;
					case DragMode.Select:
						// Select leaves the view unchanged and reports sorted bounds (L and T the
						// minima, R and B the maxima) plus width and height; with no subscriber
						// nothing happens.
						if (null != DragSelect)
						{
							double L, T, R, B;
							L = Math.Min(downXY.X, upXY.X);
							R = Math.Max(downXY.X, upXY.X);
							T = Math.Min(downXY.Y, upXY.Y);
							B = Math.Max(downXY.Y, upXY.Y);

							DragSelect(L, T, R, B, Math.Abs(R - L), Math.Abs(B - T));
						}
						break;
				}

				// Every drag that gets past the early return, selection included, forces the grid
				// cache to be rebuilt.
				InvalidBackground();
			}

			// Click is raised only when the pointer's screen position equals the one at press
			// time; the MouseEventArgs is passed on as the click arguments.
			Point mousePosition = Control.MousePosition;
			if (mMouseDownScreenPoint.X == mousePosition.X && mMouseDownScreenPoint.Y == mousePosition.Y)
				OnClick(e);
		}

		/// <summary>
		/// 引发 <see cref="Control.Click"/> 事件。
		/// </summary>
		/// <param name="e">包含事件数据的 <see cref="EventArgs"/>。</param>
		[System.Diagnostics.DebuggerStepThrough()]
		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
		}

		/// <summary>
		/// 引发 <see cref="Control.HandleCreated"/> 事件。
		/// </summary>
		/// <param name="e">事件参数。</param>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);

			// The bounds are computed only on the first handle creation; the flag also lets
			// UpdateBackground start drawing.
			if (isHandleCreated == false)
			{
				isHandleCreated = true;
				UpdateSurveyBound();
			}
		}

		/// <summary>
		/// 更新背景内容，而后可绘制
		/// </summary>
		private void UpdateBackground()
		{
			Graphics gdg;

			if (!isHandleCreated)
				return;

			#region 绘制缓存

			// All three bitmaps always share the client size; a first allocation or a resize
			// recreates all of them and marks the grid cache stale.
			if (null == graphicBuffer)
			{
				graphicBuffer = new Bitmap(Width, Height);
				graphicCached = new Bitmap(Width, Height);
				graphicOverlay = new Bitmap(Width, Height);
				isBackgroundValid = false;
			}

			if (graphicBuffer.Width != Width || graphicBuffer.Height != Height)
			{
				graphicBuffer.Dispose();
				graphicCached.Dispose();
				graphicOverlay.Dispose();
				graphicBuffer = new Bitmap(Width, Height);
				graphicCached = new Bitmap(Width, Height);
				graphicOverlay = new Bitmap(Width, Height);
				isBackgroundValid = false;
			}

			// Order: clear, cached grid and layers, cursor, drag feedback, and border last so it
			// stays on top.
			gdg = Graphics.FromImage(graphicBuffer);
			gdg.Clear(BackColor);

			if (!isBackgroundValid)
				UpdateBackgroundGrid();

			gdg.DrawImage(graphicCached, 0, 0);

			// The cursor handler receives Converter itself, while background handlers receive the
			// object from Converter.Clone().
			if (DrawCurrentCursor != null)
				DrawCurrentCursor(gdg, Converter);

			UpdateBackgroundMisc(gdg);
			UpdateBackgroundBorder(gdg);
			gdg.Dispose();
			#endregion
		}

		/// <summary>
		/// 绘制边框
		/// </summary>
		/// <param name="gdg">绘图表面</param>
		private void UpdateBackgroundBorder(Graphics gdg)
		{
			Pen pen, pb;
			Pen pb2;

			pen = new Pen(Color.Black);
			pb = new Pen(Color.Gray);
			pb2 = new Pen(Color.White);

			switch (BorderStyle)
			{
				case CustomBorderStyle1.None:
					break;
				case CustomBorderStyle1.Single:
					// Width-1 and Height-1 because DrawRectangle covers its right and bottom
					// edges, which would fall outside the bitmap otherwise.
					gdg.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
					break;
				case CustomBorderStyle1.Standard:
					Border.DrawShadowBorder(gdg, new Point(0, 0), Size, BackColor, true);
					break;
				case CustomBorderStyle1.Thin:
					// Thin: white lines on the top and left, black lines on the right and bottom.
					gdg.DrawLine(pb2, 1, 1, Width - 2, 1);
					gdg.DrawLine(pb2, 1, 1, 1, Height - 2);
					gdg.DrawLine(pen, Width - 1, 1, Width - 1, Height - 1);
					gdg.DrawLine(pen, 1, Height - 1, Width - 1, Height - 1);
					break;
				case CustomBorderStyle1.Flat:
					// Flat: a gray rectangle inset by one pixel and a white one inset by two.
					gdg.DrawRectangle(pb, 1, 1, Width - 2, Height - 2);
					gdg.DrawRectangle(pb2, 2, 2, Width - 4, Height - 4);
					break;
			}

			pen.Dispose();
			pb.Dispose();
			pb2.Dispose();
		}

		/// <summary>
		/// 绘制网格线、比例尺和背景图层到背景缓存
		/// </summary>
		private void UpdateBackgroundGrid()
		{
			Graphics gdg;
			Pen pen;

			int X, Y;
			double Stepped;
			int WidthStep, HeightStep;
			int Index;
			int width, height;

			string buffStr;
			string unit;
			SizeF sizeS;
			Brush brush;

			gdg = Graphics.FromImage(graphicCached);
			gdg.Clear(BackColor);

			pen = new Pen(gridLineColor);
			pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
			brush = new SolidBrush(Color.Blue);

			width = Width;
			height = Height;
			// Integer division drops the remainder: a width of 605 gives a step of 100, so the
			// loop draws vertical lines at x = 0 through 500.
			WidthStep = width / 6;
			HeightStep = height / 6;

			for (Index = 0; Index < 6; Index++)
			{
				//垂直线
				X = WidthStep * Index;
				gdg.DrawLine(pen, X, 0, X, height);

				//水平线
				Y = HeightStep * Index;
				gdg.DrawLine(pen, 0, Y, width, Y);
			}
			pen.Dispose();

			//比例尺
			pen = new Pen(Color.Black);
			// The scale bar spans grid columns 4 to 6 at 5.8 steps down. With a height of 600
			// (step 100), the bar is rows 579–580 and the end ticks cover 578–580.
			gdg.DrawLine(pen, WidthStep * 4, (int)(HeightStep * 5.8 - 2), WidthStep * 4, (int)(HeightStep * 5.8));
			gdg.DrawLine(pen, WidthStep * 6, (int)(HeightStep * 5.8 - 2), WidthStep * 6, (int)(HeightStep * 5.8));
			gdg.DrawLine(pen, WidthStep * 4, (int)(HeightStep * 5.8 - 1), WidthStep * 6, (int)(HeightStep * 5.8 - 1));
			gdg.DrawLine(pen, WidthStep * 4, (int)(HeightStep * 5.8), WidthStep * 6, (int)(HeightStep * 5.8));

			unit = "m";
			// The bar is two steps long, so its survey length is 2·step/Scale. With a step of 100
			// and Scale 0.1, that is 2000, shown as "2.0km"; with Scale 50, it is 4, shown as
			// "4.0m".
			Stepped = WidthStep / Converter.Scale * 2;
			// Values over 1000 are shown divided by 1000 as km; very small values are multiplied
			// by 100 and shown as cm.
			if (Stepped > 1000)
			{
				Stepped /= 1000d;
				unit = "km";
			}
			else if (Stepped < 0.01)
			{
				Stepped *= 100d;
				unit = "cm";
			}

			buffStr = Stepped.ToString("F1") + unit;
			sizeS = gdg.MeasureString(buffStr, bgMessageFont);
			// The label sits directly above the bar, left-aligned with its start.
			gdg.DrawString(buffStr, bgMessageFont, brush, WidthStep * 4, (int)(HeightStep * 5.8 - sizeS.Height));

			pen.Dispose();
			brush.Dispose();

			if (DrawBackground != null)
			{
				// All handlers are called one by one through the invocation list with the same
				// object from Converter.Clone(), each drawing into the cache.
				ScreenPointConvertor convertor = (ScreenPointConvertor)Converter.Clone();
				foreach (DrawObjectHandler handler in DrawBackground.GetInvocationList())
				{
					handler(gdg, convertor);
				}
			}

			gdg.Dispose();
		}

		/// <summary>
		/// 绘制拖拽过程中的提示图形
		/// </summary>
		/// <param name="gdg">绘图表面</param>
		private void UpdateBackgroundMisc(Graphics gdg)
		{
			// Called during paint, so it reads the live pointer position rather than event data,
			// and draws only while a drag is under way and the pointer has moved.
			if (!IsMouseDown)
				return;

			Point currentPositon;
			currentPositon = PointToClient(Control.MousePosition);

			if (currentPositon.X == mMouseDownPoint.X && currentPositon.Y == mMouseDownPoint.Y)
				return;

			Pen pen;
			Rectangle r;
			double pL, pR, pT, pBm;

			pen = new Pen(Color.FromArgb(64, 64, 64));

			// Sorted corners keep the rectangle's width and height non-negative whichever way the
			// drag goes.
			pL = Math.Min(mMouseDownPoint.X, currentPositon.X);
			pR = Math.Max(mMouseDownPoint.X, currentPositon.X);
			pT = Math.Min(mMouseDownPoint.Y, currentPositon.Y);
			pBm = Math.Max(mMouseDownPoint.Y, currentPositon.Y);

			r = new Rectangle((int)pL, (int)pT, (int)(pR - pL), (int)(pBm - pT));

			switch (this.CurrentDragMode)
			{
				case DragMode.Move:
					// Move mode: a gray icon at the press point, a dashed line, and a normal icon
					// at the pointer; each icon's key is its corner color, so that color is
					// skipped when it is drawn.
					attr.SetColorKey(Move16GrayKeyColor, Move16GrayKeyColor);
					gdg.DrawImage(Resources.Move16Gray,
						new Rectangle(mMouseDownPoint.X - 8, mMouseDownPoint.Y - 8, 16, 16),
						0, 0, 16, 16, GraphicsUnit.Pixel, attr);
					attr.SetColorKey(Move16KeyColor, Move16KeyColor);
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
					gdg.DrawLine(pen, mMouseDownPoint.X, mMouseDownPoint.Y, currentPositon.X, currentPositon.Y);
					gdg.DrawImage(Resources.Move16,
						new Rectangle(currentPositon.X - 8, currentPositon.Y - 8, 16, 16),
						0, 0, 16, 16, GraphicsUnit.Pixel, attr);
					break;
				case DragMode.ZoomIn:
				case DragMode.ZoomOut:
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
					gdg.DrawRectangle(pen, r);
					break;
				// Select mode: the overlay is tinted with the fill color, then the buffer region
				// is copied onto it with BackColor keyed out, so only non-background pixels cover
				// the tint; the result goes back into the buffer with a solid outline.
				case DragMode.Select:
					Brush brush = new SolidBrush(fillVectorColor);
					Graphics cgdg = Graphics.FromImage(graphicOverlay);
					cgdg.FillRectangle(brush, r);
					attr.SetColorKey(BackColor, BackColor);
					cgdg.DrawImage(graphicBuffer, r,
						r.Left, r.Top, r.Width, r.Height,
						GraphicsUnit.Pixel, attr);
					gdg.DrawImage(graphicOverlay, r, r, GraphicsUnit.Pixel);
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
					gdg.DrawRectangle(pen, r);
					brush.Dispose();
					cgdg.Dispose();
					break;
			}

			pen.Dispose();
		}

		#endregion

		#region 缩放显示大小

		public void ZoomIn()
		{
			// Fixed 1.5× step around the unchanged center; ZoomOut divides by the same factor.
			Converter.Scale *= 1.5d;
			UpdateSurveyBound();
			InvalidBackground();
		}

		public void ZoomOut()
		{
			Converter.Scale /= 1.5d;
			UpdateSurveyBound();
			InvalidBackground();
		}

		public void AutoFit(double MaxX, double MinX, double MaxY, double MinY)
		{
			// A zero extent on either axis returns with no change, which keeps the divisions below
			// from dividing by zero.
			if (MaxX == MinX || MaxY == MinY)
				return;

			Converter.CenterX = (MaxX + MinX) / 2;
			Converter.CenterY = (MaxY + MinY) / 2;
			// The smaller ratio keeps both extents visible: a 600x400 control with extents 300 by
			// 100 gives ratios 2 and 4, so Scale becomes 2. Math.Abs tolerates swapped max and
			// min.
			Converter.Scale = Math.Min(Width / Math.Abs(MaxX - MinX), Height / Math.Abs(MaxY - MinY));

			UpdateSurveyBound();
			InvalidBackground();
		}

		#endregion

		#endregion

		#region 属性

		/// <summary>
		/// 统计视口范围内的测量范围
		/// </summary>
		private void UpdateSurveyBound()
		{
			// The callers in this class run it after each center or scale change.
			Converter.ToSurveyPoint(0, 0, ref mScreenSurveyLeft, ref mScreenSurveyTop);
			Converter.ToSurveyPoint(Width, Height, ref mScreenSurveyRight, ref mScreenSurveyBottom);
		}

		#region 公共方法*******************************************************

		/// <summary>
		/// 使背景失效并重绘
		/// </summary>
		public void InvalidBackground()
		{
			// The flag is consumed by the next UpdateBackground, which rebuilds the grid cache.
			isBackgroundValid = false;
			this.Invalidate();
		}

		/// <summary>
		/// 更新测量范围并重绘
		/// </summary>
		public void BeginDraw()
		{
			// For callers that change Converter or handler data directly and need the bounds and
			// cache refreshed.
			UpdateSurveyBound();
			InvalidBackground();
		}

		/// <summary>
		/// 背景色，设置时同时更新选择区域填充色和网格线颜色
		/// </summary>
		new public Color BackColor
		{
			// This hides the base property, so only assignments through this type recompute the
			// fill and grid colors; an assignment through a Control reference skips SetColor.
			get { return base.BackColor; }
			set
			{
				base.BackColor = value;
				SetColor(value);
			}
		}

		#endregion

		#region 视口盒，以测量坐标计

		/// <summary>
		/// 左边界
		/// </summary>
		public double DScreenSurveyLeft
		{
			// Setters overwrite the cached bounds until the next UpdateSurveyBound replaces them.
			get { return mScreenSurveyLeft; }
			set { mScreenSurveyLeft = value; }
		}

		/// <summary>
		/// 上边界
		/// </summary>
		public double DScreenSurveyTop
		{
			get { return mScreenSurveyTop; }
			set { mScreenSurveyTop = value; }
		}

		/// <summary>
		/// 右边界
		/// </summary>
		public double DScreenSurveyRight
		{
			get { return mScreenSurveyRight; }
			set { mScreenSurveyRight = value; }
		}

		/// <summary>
		/// 下边界
		/// </summary>
		public double DScreenSurveyBottom
		{
			get { return mScreenSurveyBottom; }
			set { mScreenSurveyBottom = value; }
		}

		#endregion

		#region 视口转换器

		/// <summary>
		/// 视口转换器
		/// </summary>
		public ScreenPointConvertor Converter
		{
			get { return m_Converter; }
			private set { m_Converter = value; }
		}
		#endregion

		#region 拖拽模式

		/// <summary>
		/// 拖拽模式
		/// </summary>
		public DragMode CurrentDragMode
		{
			// Read at mouse-up and during feedback drawing, so a change made mid-drag changes how
			// the release is handled.
			get { return this.mCurrentDragMode; }
			set { this.mCurrentDragMode = value; }
		}

		#endregion

		#endregion

		#region 绘制当前位置

		/// <summary>
		/// Helper for DrawCurrentCursor handlers. It maps (x,y) to client coordinates and returns
		/// on NaN. It then builds a triangle or arrow about 20 units tall, rotates it by azi in
		/// radians, fills it light blue, and repaints the cached background over its center area.
		/// Last it draws a red center mark and outlines the shape in c.
		/// </summary>
		static public void DefaultDrawCurrentCursor(
			double x, double y, double azi,
			Color c, Graphics g, ScreenPointConvertor spc,
			CursorStyles cs, QUADATIAMapCE zmc)
		{
			Pen pen = new Pen(c);
			double dY, dX;
			DoublePoint[] data = null;
			Point[] datai;
			double pX;
			int index1;
			double dCos = 0;
			double dSin = 0;
			Brush brush, brushCenter;
			Rectangle recti;

			// x and y are reused to hold the client coordinates.
			spc.ToClientPoint(x, y, ref x, ref y);
			if (double.IsNaN(x) || double.IsNaN(y))
				return;

			// With azi 0, dCos and dSin stay 0 rather than 1; the unrotated branch below therefore
			// uses fixed offsets instead of the rotation formula.
			if (azi != 0)
			{
				dCos = Math.Cos(azi);
				dSin = Math.Sin(azi);
			}

			switch (cs)
			{
				case CursorStyles.Triangle:
					data = new DoublePoint[3];
					data[0] = new DoublePoint(2, 17.2);
					data[1] = new DoublePoint(10, 0);
					data[2] = new DoublePoint(17.6, 17.2);
					break;
				case CursorStyles.Arrow:
					data = new DoublePoint[4];
					data[0] = new DoublePoint(2.8, 17.2);
					data[1] = new DoublePoint(10, 0);
					data[2] = new DoublePoint(16.8, 17.2);
					data[3] = new DoublePoint(10, 12.4);
					break;
			}

			datai = new Point[data.Length];

			// Moves the shape so that its local point (10, 10) lands on (x, y) after rotation by
			// azi.
			dX = x - (10 * dCos - 10 * dSin);
			dY = y - (10 * dSin + 10 * dCos);

			for (index1 = 0; index1 < data.Length; index1++)
			{
				if (azi != 0)
				{
					pX = data[index1].X;
					// Standard 2D rotation plus offset; pX holds the old X because X is
					// overwritten before Y is computed.
					data[index1].X = pX * dCos - data[index1].Y * dSin + dX;
					data[index1].Y = pX * dSin + data[index1].Y * dCos + dY;
				}
				else
				{
					// Here dX = x and dY = y, so the shape point (9.8, 8.6) lands on (x,y); the
					// triangle tip (10,0) goes to (x+0.2, y−8.6).
					data[index1].X += dX - 9.8;
					data[index1].Y += dY - 8.6;
				}

				// The cast truncates toward zero.
				datai[index1] = new Point((int)data[index1].X, (int)data[index1].Y);
			}

			brush = new SolidBrush(Color.LightBlue);
			brushCenter = new SolidBrush(Color.Red);

			g.FillPolygon(brush, datai);

			// The 20x20 area of cached grid and layers is pasted over the filled body with
			// BackColor keyed out, so lines show through the cursor before the center mark and
			// outline are drawn.
			attr.SetColorKey(zmc.BackColor, zmc.BackColor);
			recti = new Rectangle((int)(x - 10), (int)(y - 10), 20, 20);
			g.DrawImage(zmc.graphicCached, recti,
				(int)(x - 10), (int)(y - 10), 20, 20,
				GraphicsUnit.Pixel, attr);
			g.FillRectangle(brushCenter, new Rectangle((int)(x - 1), (int)(y - 1), 2, 2));

			g.DrawPolygon(pen, datai);

			brush.Dispose();
			brushCenter.Dispose();
			pen.Dispose();
		}

		#endregion

		#region 背景颜色展示效果
		/// <summary>
		/// 边框类型
		/// </summary>
		public CustomBorderStyle1 BorderStyle
		{
			get
			{
				return m_BorderStyle;
			}
			set
			{
				m_BorderStyle = value;
			}
		}

		/// <summary>
		/// 平移图标的透明色，取自图标左上角像素
		/// </summary>
		private static Color Move16KeyColor
		{
			get
			{
				// Orange is a marker for "not loaded yet": the first read replaces it with the
				// icon's top-left pixel and keeps that value.
				if (move16KeyColor == Color.Orange)
					move16KeyColor = Resources.Move16.GetPixel(0, 0);
				return move16KeyColor;
			}
		}

		/// <summary>
		/// 灰色平移图标的透明色，取自图标左上角像素
		/// </summary>
		private static Color Move16GrayKeyColor
		{
			get
			{
				if (move16GrayKeyColor == Color.Orange)
					move16GrayKeyColor = Resources.Move16Gray.GetPixel(0, 0);
				return move16GrayKeyColor;
			}
		}

		/// <summary>
		/// 根据背景色计算选择区域填充色和网格线颜色
		/// </summary>
		/// <param name="c">背景色</param>
		private void SetColor(Color c)
		{
			// The fill uses 95% of the background's L and the grid 80%; the second color starts
			// again from FromRGB so the factors do not compound.
			LabColor rgb = LabColor.FromRGB(c);
			rgb.L = rgb.L * 0.95;
			fillVectorColor = LabColor.ToRGB(rgb);

			rgb = LabColor.FromRGB(c);
			rgb.L = rgb.L * 0.8;
			gridLineColor = LabColor.ToRGB(rgb);
		}
		#endregion

		#region 坐标点
		/// <summary>
		/// A mutable struct: DefaultDrawCurrentCursor updates array elements in place, and
		/// OnMouseUp passes its fields by ref to the converter.
		/// </summary>
		private struct DoublePoint
		{
			public DoublePoint(double dX, double dY)
			{
				this.X = dX;
				this.Y = dY;
			}
			public double X;
			public double Y;
		}
		#endregion
	}
}
