/*
 * Draws a scatter chart of ListData, with an optional grid, axis titles and tick numbers, into an
 * off-screen bitmap and then copies that bitmap onto the control in one step. Every property
 * setter except LinkEachPoint stores its value and calls DrawDiagram at once, and so do resizing
 * and background painting, so the whole picture is rebuilt from the current fields each time.
 * DrawDiagram sizes the bitmap through RefreshBitmap, derives a plot rectangle from text
 * measurements, and turns the axis ranges into pixels-per-unit scales. getXpixel and getYpixel
 * then map each in-range point through those scales. Changing ListData does not redraw by itself,
 * so callers call DrawDiagram afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QUADATIA.UI.Controls
{
    /// <summary>
    /// 柱形图用户控件组件
    /// </summary>
    public class ctlHistogram : UserControl
    {
        /// <summary>
        /// 设计器支持所需的变量
        /// </summary>
        private IContainer components;

        #region 变量定义
        /// <summary>
        /// 数据集合
        /// </summary>
        public List<HistogramItem> ListData = new List<HistogramItem>();
        /// <summary>
        /// 左侧名称
        /// </summary>
        private string pverticalName = "值范围";
        /// <summary>
        /// 下侧名称
        /// </summary>
        private string phorizontalName = "X轴";
        /// <summary>
        /// 显示标尺
        /// </summary>
        private bool showRule;
        /// <summary>
        /// 显示标记数字
        /// </summary>
        private bool showMarkNumber;
        /// <summary>
        /// 显示左侧名称
        /// </summary>
        private bool showVerticalName;
        /// <summary>
        /// 显示下侧名称
        /// </summary>
        private bool showHorizontalName;
        /// <summary>
        /// 点与点之间是否连线
        /// </summary>
        private bool phlinkEachPoint;
        /// <summary>
        /// 时间轴最大值
        /// </summary>
        private int phorizontalMax = 100;
        /// <summary>
        /// 时间轴最小值
        /// </summary>
        private int phorizontalMin;
        /// <summary>
        /// 值轴最大值
        /// </summary>
        private int pverticalMax = 100;
        /// <summary>
        /// 值轴最小值
        /// </summary>
        private int pverticalMin;
        /// <summary>
        /// 时间轴标记个数
        /// </summary>
        private int phorizontalmarkCount = 5;
        /// <summary>
        /// 值轴标记个数
        /// </summary>
        private int pverticalmarkCount = 5;
        /// <summary>
        /// 时间轴刻度间隔数值
        /// </summary>
        private int horizontalmarkValue = 20;
        /// <summary>
        /// 值轴刻度间隔数值
        /// </summary>
        private int verticalmarkValue = 20;
        /// <summary>
        /// 存储画面的位图
        /// </summary>
        private Bitmap bitmap = null;
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public ctlHistogram()
        {
            // 该调用是 Windows.Forms 窗体设计器所必需的。
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// 清理所有正在使用的资源
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is released here; the cached bitmap field is not touched
            // by this method.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // The base call must still run when disposing is false so that the control's own
            // handle and resources are released.
            base.Dispose(disposing);
        }

        /// <summary>
        /// 设计器支持所需的方法
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        }

        #region 公共属性
        /// <summary>
        /// 左侧名称
        /// </summary>
        public string VerticalName
        {
            get => pverticalName;
            // Each text or visibility setter rebuilds the whole bitmap and pushes it to the screen
            // at once, so setting several properties in a row redraws once per property.
            set
            {
                pverticalName = value;
                DrawDiagram();
            }
        }

        /// <summary>
        /// 下侧名称
        /// </summary>
        public string HorizontalName
        {
            get => phorizontalName;
            set
            {
                phorizontalName = value;
                DrawDiagram();
            }
        }

        /// <summary>
        /// 显示标尺
        /// </summary>
        public bool ShowRule
        {
            get => showRule;

            set
            {
                showRule = value;
                DrawDiagram();
            }
        }

        /// <summary>
        /// 显示标记数字
        /// </summary>
        public bool ShowMarkNumber
        {
            get => showMarkNumber;
            set
            {
                showMarkNumber = value;
                DrawDiagram();
            }
        }

        /// <summary>
        /// 显示左侧名称
        /// </summary>
        public bool ShowVerticalName
        {
            get => showVerticalName;
            set
            {
                showVerticalName = value;
                DrawDiagram();
            }
        }

        /// <summary>
        /// 显示下侧名称
        /// </summary>
        public bool ShowHorizontalName
        {
            get => showHorizontalName;
            set
            {
                showHorizontalName = value;
                DrawDiagram();
            }
        }

        /// <summary>
        /// 点与点之间是否连线
        /// </summary>
        public bool LinkEachPoint
        {
            get => phlinkEachPoint;
            // Unlike the other setters, this one does not call DrawDiagram, so the new value shows
            // up only on the next redraw.
            set => phlinkEachPoint = value;
        }

        /// <summary>
        /// 时间轴最大值
        /// </summary>
        public int HorizontalMax
        {
            get => phorizontalMax;
            set
            {
                phorizontalMax = value;
                // The tick step is integer-divided from the range, so it is truncated. For
                // example, 0..100 with 3 marks gives a step of 33, and the labels become 33, 66
                // and 99 rather than reaching 100.
                horizontalmarkValue = (phorizontalMax - phorizontalMin) / phorizontalmarkCount;
                DrawDiagram();
            }
        }

        /// <summary>
        /// 时间轴最小值
        /// </summary>
        public int HorizontalMin
        {
            get => phorizontalMin;
            set
            {
                phorizontalMin = value;
                // Whichever bound is set first, the step is recomputed from both current bounds,
                // so the value after the last assignment is consistent.
                horizontalmarkValue = (phorizontalMax - phorizontalMin) / phorizontalmarkCount;
                DrawDiagram();
            }
        }

        /// <summary>
        /// 值轴最大值
        /// </summary>
        public int VerticalMax
        {
            get => pverticalMax;
            set
            {
                pverticalMax = value;
                // As on the horizontal axis, the step is recomputed from both current bounds and
                // truncated by integer division.
                verticalmarkValue = (pverticalMax - pverticalMin) / pverticalmarkCount;
                DrawDiagram();
            }
        }

        /// <summary>
        /// 值轴最小值
        /// </summary>
        public int VerticalMin
        {
            get => pverticalMin;
            set
            {
                pverticalMin = value;
                verticalmarkValue = (pverticalMax - pverticalMin) / pverticalmarkCount;
                DrawDiagram();
            }
        }

        /// <summary>
        /// 时间轴标记个数
        /// </summary>
        public int HorizontalMarkCount
        {
            get => phorizontalmarkCount;
            set
            {
                phorizontalmarkCount = value;
                // A mark count of zero makes this integer division throw DivideByZeroException
                // before the redraw happens.
                horizontalmarkValue = (phorizontalMax - phorizontalMin) / phorizontalmarkCount;
                DrawDiagram();
            }
        }

        /// <summary>
        /// 值轴标记个数
        /// </summary>
        public int VerticalMarkCount
        {
            get => pverticalmarkCount;
            set
            {
                pverticalmarkCount = value;
                verticalmarkValue = (pverticalMax - pverticalMin) / pverticalmarkCount;
                DrawDiagram();
            }
        }

        #endregion

        #region 公共方法
        /// <summary>
        /// OnPaintBackground
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // DrawDiagram already copies the bitmap to the control through CreateGraphics; the
            // second copy below lands on whatever surface the paint event supplies.
            DrawDiagram();
            // The diagram also goes onto the surface being painted, which may be a bitmap.
            e.Graphics.DrawImage(bitmap, 0, 0);
        }

        /// <summary>
        /// OnPaint
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
        }

        /// <summary>
        /// OnResize
        /// </summary>
        /// <param name="e"></param>
        protected override void OnResize(EventArgs e)
        {
            // The base call raises Resize first; the redraw then makes RefreshBitmap recreate the
            // bitmap at the new size.
            base.OnResize(e);
            DrawDiagram();
        }
        #endregion

        #region 构建和绘制背景
        /// <summary>
        /// 刷新位图（重新构建）
        /// </summary>
        private void RefreshBitmap()
        {
            // The bitmap is reused while the control size is unchanged and is recreated only when
            // the size differs, which keeps repeated redraws from allocating.
            if (bitmap == null)
            {
                //新建
                bitmap = new Bitmap(Width, Height);
            }
            else if (bitmap.Width != Width || bitmap.Height != Height)
            {
                //大小改变，重新处理位图
                bitmap.Dispose();
                //重新创建
                bitmap = new Bitmap(Width, Height);
            }
        }

        /// <summary>
        /// DrawDiagram
        /// </summary>
        public void DrawDiagram()
        {
            // A zero-sized Bitmap cannot be constructed, so a collapsed or not-yet-laid-out
            // control skips drawing entirely.
            if (Width <= 0 || Height <= 0)
            {
                return;
            }
            // graphics starts as null so the finally block can tell whether FromImage succeeded
            // before disposing it.
            Graphics graphics = null;
            try
            {
                RefreshBitmap();
                graphics = Graphics.FromImage(bitmap);
                //填充背景
                graphics.Clear(BackColor);
                //构建绘图事件参数
                PaintEventArgs painteventargs = new PaintEventArgs(graphics, new Rectangle(0, 0, Width, Height));
                // The base background painting runs against the bitmap's Graphics, so the
                // control's background settings end up underneath the chart instead of on the
                // screen.
                base.OnPaintBackground(painteventargs);
                //线条、画刷、字体
                Pen ruleN = new Pen(Color.Gray);        //标尺画笔
                Pen ruleT = new Pen(Color.Black);       //标尺画笔
                Pen linkLP = new Pen(Color.Red);        //连线画笔
                Brush markB = new SolidBrush(Color.Blue);    //标记画刷
                Brush markT = new SolidBrush(Color.Black);  //标记画刷
                //文本大小
                SizeF vMaxMarkSize = graphics.MeasureString(pverticalMax.ToString(), Font);         //文本大小
                SizeF vNameMarkSize = graphics.MeasureString(pverticalName, Font);       //文本大小
                SizeF hNameMarkSize = graphics.MeasureString(phorizontalName, Font);     //文本大小
                // The margin is the measured size of the vertical maximum's text plus 2 pixels.
                // For example, if "100" measures 22×13, the plot starts at (24,15), and the same
                // margin is taken again on the right and bottom sides.
                Point drawPoint = new Point((int)vMaxMarkSize.Width + 2, (int)vMaxMarkSize.Height + 2);  //绘制区域部分的左上角的坐标
                //绘制区域
                Rectangle drawRectangle = new Rectangle(drawPoint.X, drawPoint.Y,
                    Width - drawPoint.X * 2, Height - drawPoint.Y * 2);
                //若控件下侧需要绘制名称
                if (showHorizontalName)
                {
                    // Only the height shrinks, so the top edge stays put and the bottom edge moves
                    // up, leaving a row for the horizontal title under the plot.
                    drawRectangle.Height -= (int)hNameMarkSize.Height;//绘制区域高度-下侧坐标名称高度
                }

                // Each corner label pairs a horizontal bound with a vertical bound; with the
                // defaults these read "(0~0)" and "(100~100)".
                string hMindMarkString = string.Format("({0}~{1})", phorizontalMin, pverticalMin);
                string hMaxMarkString = string.Format("({0}~{1})", phorizontalMax, pverticalMax);

                SizeF hBottonMarkSize = graphics.MeasureString(hMaxMarkString, Font);
                SizeF hMinMarkSize = graphics.MeasureString(hMindMarkString, Font);

                //刻度间隔像素转化
                double horizontalMarkWidth = (double)drawRectangle.Width / (phorizontalMax - phorizontalMin);
                // These are pixels per data unit. For example, a 252×157 plot over 0..100 on both
                // axes gives 2.52 px horizontally and 1.57 px vertically; when a range is zero,
                // the floating-point division yields an infinite or NaN scale.
                double verticalMarkWidth = (double)drawRectangle.Height / (pverticalMax - pverticalMin);

                //刻度间隔数值*像素转化（最终计算得的是像素数值）
                double horizontalLength = horizontalmarkValue * horizontalMarkWidth;
                // The pixel distance between grid lines is the step times the scale; for instance,
                // a step of 20 at 2.52 px per unit gives 50.4 px.
                double verticalLength = verticalmarkValue * verticalMarkWidth;
                // The rule consists of the border, the two corner range labels and the grid lines;
                // the tick numbers are handled separately by ShowMarkNumber.
                if (showRule)
                {
                    //标尺边框
                    graphics.DrawRectangle(ruleN, drawRectangle);
                    //底部时间轴上显示坐标名称
                    if (showHorizontalName)
                    {
                        // The minimum label goes at the bottom-left, raised by one line of text
                        // height so that it sits above the horizontal title row, while the maximum
                        // label is pinned to the top-right corner.
                        graphics.DrawString(hMindMarkString, Font, markB,
                            0, Height - drawPoint.Y - vNameMarkSize.Height);
                        graphics.DrawString(hMaxMarkString, Font, markB,
                            Width - hBottonMarkSize.Width, 0);
                    }
                    else//底部时间轴上不显示坐标名称
                    {
                        // Without a horizontal title, the minimum label sits directly in the
                        // bottom margin below the plot.
                        graphics.DrawString(hMindMarkString, Font, markB,
                            0, Height - drawPoint.Y);
                        graphics.DrawString(hMaxMarkString, Font, markB,
                            Width - hBottonMarkSize.Width, 0);
                    }

                    //时间轴上显示标尺
                    //时间轴标记个数
                    for (int i = 0; i < phorizontalmarkCount; i++)
                    {
                        // Lines start at the left edge (i = 0) and stop one short of the count;
                        // the rectangle border supplies the right edge. With a 50.4 px spacing
                        // from x = 24, they fall at 24, 74, 124, 175 and 225.
                        graphics.DrawLine(ruleN, (int)(i * horizontalLength) + drawPoint.X, drawPoint.Y,
                            (int)(i * horizontalLength) + drawPoint.X, drawRectangle.Bottom);
                    }
                    //值轴标记个数
                    for (int j = 0; j < pverticalmarkCount; j++)
                    {
                        // These lines are measured down from the top, while the tick labels below
                        // are measured up from the bottom. When the range divides evenly by the
                        // count, the steps span the full height, so line j lines up with label
                        // count-1-j.
                        graphics.DrawLine(ruleN, drawPoint.X, (int)(j * verticalLength) + drawPoint.Y,
                            drawRectangle.Right, (int)(j * verticalLength) + drawPoint.Y);
                    }
                }
                //若控件下侧需要绘制名称
                if (showHorizontalName)
                {
                    //底边绘制时间轴名称
                    graphics.DrawString(phorizontalName, Font, markB,
                        Width - hNameMarkSize.Width, Height - drawPoint.Y);
                }

                //若控件左侧需要绘制名称
                if (showVerticalName)
                {
                    //最左边绘制值轴名称
                    graphics.DrawString(pverticalName, Font, markB, 0, 0);
                }

                //若控件坐标轴需要显示坐标标记数字
                if (showMarkNumber)
                {
                    //绘制X、Y轴标记数字（带坐标系数）
                    int horValue = phorizontalMin;//横坐标起点的值
                    // Labels start one step above the minimum, because the minimum itself appears
                    // only in the corner range label.
                    int verValue = pverticalMin;//纵坐标起点的值

                    //时间轴上绘制标记数字
                    for (int i = 0; i < phorizontalmarkCount; i++)
                    {
                        // With min 0 and step 20, the labels read 20, 40, 60, 80 and 100, each
                        // centred horizontally on its tick at (i+1) steps from the left edge.
                        horValue += horizontalmarkValue;
                        string itemValue = horValue.ToString();
                        SizeF itemSize = graphics.MeasureString(itemValue, Font);
                        //绘制于控件底部
                        if (showHorizontalName)
                        {
                            // When the horizontal title is shown, the numbers are lifted by one
                            // text height, matching the minimum corner label so the row stays
                            // clear of the title.
                            graphics.DrawString(itemValue, Font, markT,
                            (int)((i + 1) * horizontalLength) + drawPoint.X - itemSize.Width / 2,
                            Height - drawPoint.Y - vNameMarkSize.Height);
                        }
                        else//未绘制于控件底部
                        {
                            graphics.DrawString(itemValue, Font, markT,
                            (int)((i + 1) * horizontalLength) + drawPoint.X - itemSize.Width / 2,
                            Height - drawPoint.Y);
                        }
                    }
                    //值轴绘制标记数字
                    for (int i = 0; i < pverticalmarkCount; i++)
                    {
                        // The running value adds the truncated step each time, so the top label
                        // equals min + count × step, which can fall short of the maximum.
                        verValue += verticalmarkValue;
                        string itemValue = verValue.ToString();
                        SizeF itemSize = graphics.MeasureString(itemValue, Font);
                        // Vertical labels are measured upward from drawRectangle.Bottom, so they
                        // stay on the value scale when the horizontal title shrinks the plot.
                        graphics.DrawString(itemValue, Font, markT, 0,
                            drawRectangle.Bottom - (int)((i + 1) * verticalLength) - (int)(itemSize.Height / 2));
                    }
                }

                //遍历数据集合绘制散点（始终绘制在网格上）
                HistogramItem lp = null;
                // lp holds the previous plotted point and is updated only for points that pass the
                // range checks, so links join consecutive in-range points and skip over filtered
                // ones.
                foreach (HistogramItem item in ListData)
                {
                    // The checks are inclusive, so points lying exactly on a bound are still drawn
                    // on the plot edge.
                    if (item.X > phorizontalMax) continue;  //判断散点X坐标是否大于坐标最大值,超出则跳过
                    if (item.X < phorizontalMin) continue;  //判断散点X坐标是否小于坐标最小值,超出则跳过
                    if (item.Y > pverticalMax) continue;    //判断散点Y坐标是否大于坐标最大值,超出则跳过
                    if (item.Y < pverticalMin) continue;    //判断散点Y坐标是否小于坐标最小值,超出则跳过 
                    // For example, X = 50 with min 0, scale 2.52 and left edge 24 maps to 150.0.
                    double x = getXpixel(item.X, horizontalMarkWidth, drawRectangle.Left);  //像素转化（X轴）
                    // Y grows upward: the minimum maps to the plot's bottom and the maximum to its
                    // top. For example, Y = 50 at 1.57 px per unit with the bottom at 172 maps to
                    // 93.5.
                    double y = getYpixel(item.Y, verticalMarkWidth, drawRectangle.Bottom);  //像素转化（Y轴）
                    // The marker is a small square drawn around the point, with its corner offset
                    // by one pixel in each direction.
                    Rectangle pointRectangle = new Rectangle((int)(x - 1), (int)(y - 1), 3, 3);  //点大小
                    graphics.DrawRectangle(linkLP, pointRectangle);
                    //若点与点之间需要连线
                    if (phlinkEachPoint)
                    {
                        //如果不是第一个点
                        if (lp != null)
                        {
                            // The previous point's pixels are recomputed from its data values with
                            // the same scales, so the segment ends exactly on both markers.
                            graphics.DrawLine(linkLP,
                            (int)getXpixel(lp.X, horizontalMarkWidth, drawRectangle.Left),
                            (int)getYpixel(lp.Y, verticalMarkWidth, drawRectangle.Bottom),
                            (int)x, (int)y);
                        }
                    }
                    lp = item;
                }

                //释放
                ruleN.Dispose();
                ruleT.Dispose();
                linkLP.Dispose();
                markB.Dispose();
                markT.Dispose();
            }
            finally
            {
                //释放资源
                if (graphics != null)
                {
                    // The bitmap Graphics is released even when drawing throws; the bitmap itself
                    // is kept for reuse by the next redraw.
                    graphics.Dispose();
                }
            }

            //一次性投到控件上面
            Graphics controlGraphics = CreateGraphics();
            try
            {
                // The finished frame is copied in a single call, so the screen never shows a
                // partly drawn chart.
                controlGraphics.DrawImage(bitmap, 0, 0);     //画位图到控件上
            }
            finally
            {
                // The control Graphics is released after each copy, since a new one is created on
                // every redraw.
                if (controlGraphics != null)
                {
                    controlGraphics.Dispose();
                }
            }
        }

        /// <summary>
        /// X轴像素转化
        /// </summary>
        /// <param name="value"></param>
        /// <param name="scale"></param>
        /// <param name="origin"></param>
        /// <returns></returns>
        private double getXpixel(double value, double scale, double origin) => (value - phorizontalMin) * scale + origin;

        /// <summary>
        /// Y轴像素转化
        /// </summary>
        /// <param name="value"></param>
        /// <param name="scale"></param>
        /// <param name="origin"></param>
        /// <returns></returns>
        private double getYpixel(double value, double scale, double origin) => origin - (value - pverticalMin) * scale;
        #endregion
    }
}
