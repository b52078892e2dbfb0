/*
 * Animates a dashed red line on a copy of a background bitmap, from a start point to one named
 * target in EndPts, and draws green lines to targets already marked done. SendingToPoint finds the
 * target, builds or reuses its cached dash list and starts the timer. Each tick draws one more
 * dash, and after the last dash the shown image is reset from the stored background so the dashes
 * run again. StopSending and SurveyDone reset the shown image the same way, and SurveyDone then
 * marks the current target done and draws its green line. L0 and L1 set the dash and gap lengths,
 * so changing either clears every cached list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace QUADATIA.UI
{
    /// <summary>
    /// 用于生成特殊的连线点的UI控件
    /// </summary>
    public partial class TSPicControl : UserControl
    {
        private int StartPtR = 20;                      //起始点红色光环半径
        private int EndPtR = 10;                        //结束端绿色光环半径
        /// <summary>
        /// Number of dashes drawn in the current cycle, and the pair index into ptList for the next
        /// dash.
        /// </summary>
        private int index = 0;                          //记录画到哪个点（变速）
        /// <summary>
        /// Dash count for the current target: half of ptList.Count, since the list holds the start,
        /// one pair per step and the end.
        /// </summary>
        private int maxindex = 0;                       //记录路径有多长
        private ptCollection currentPC;                 //当前正在显示的列表
        private bool Started = false;                   //是否正在发送

        private Pen penR = new Pen(Color.Red, 1);       //画全长时用的笔
        private Pen penG = new Pen(Color.Green, 1);     //画至当前点时用的笔

        private Point pt0;                              //起始点
        /// <summary>
        /// Clean background: the PictureBox shows a copy of it, so drawing never changes this
        /// bitmap, and every reset copies from it again.
        /// </summary>
        private Bitmap bmp = null;                      //缓存的背景图

        /// <summary>
        /// Targets, looked up by name in SendingToPoint; an item's ptList is its cached dash list
        /// and isDrawDone means it gets a green line.
        /// </summary>
        public List<ptCollection> EndPts = new List<ptCollection>();

        /// <summary>
        /// 构造函数
        /// </summary>
        public TSPicControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 起始端点（只写入，写入会覆盖实际值）
        /// </summary>
        public Point StartPt
        {
            // Used as the start of every dash list and every green line.
            set { pt0 = value; }
        }

        /// <summary>
        /// 读写外环大小
        /// </summary>
        public int L0
        {
            get { return StartPtR; }
            set
            {
                if (value >= 0) StartPtR = value;
                else StartPtR = 0;
                foreach (var item in EndPts)    //所有列表的纹理缓存都要失效
                {
                    item.ptList = null;
                }
                // A running animation starts again on a list built with the new size.
                if (Started) SendingToPoint(currentPC.name);
            }
        }

        /// <summary>
        /// 读写内环大小
        /// </summary>
        public int L1
        {
            get { return EndPtR; }
            set
            {
                if (value >= 0) EndPtR = value;
                else EndPtR = 0;
                foreach (var item in EndPts)    //所有列表的纹理缓存都要失效
                {
                    item.ptList = null;
                }
                // A running animation starts again on a list built with the new size.
                if (Started) SendingToPoint(currentPC.name);
            }
        }

        /// <summary>
        /// 读写更新速度（timerinterval，ms）
        /// </summary>
        public int TimerInterval
        {
            get { return TimerTst.Interval; }
            set
            {
                // Intervals below 300 ms are raised to 300, so a dash is added at most about three
                // times a second.
                if (value < 300) TimerTst.Interval = 300;
                else TimerTst.Interval = value;
            }
        }

        /// <summary>
        /// 读写背景图
        /// </summary>
        public Bitmap BackGround
        {
            get { return bmp; }
            set
            { 
                bmp = value;
                // A copy is shown so dashes drawn on the image leave bmp untouched.
                pb_disp.Image = new Bitmap(bmp);
                pb_disp.SizeMode = PictureBoxSizeMode.StretchImage;
            }
        }

        /// <summary>
        /// 设置背景图
        /// </summary>
        public void SetBackGround(Bitmap bmp)
        {
            this.bmp = bmp;
            pb_disp.Image = new Bitmap(this.bmp);
            pb_disp.SizeMode = PictureBoxSizeMode.StretchImage;
        }

        /// <summary>
        /// 设置背景图
        /// </summary>
        public void SetBackGround(string bmppath)
        {
            try
            {
                this.bmp = new Bitmap(bmppath);
            }
            catch
            {
                // A file that cannot be loaded leaves a blank 200 x 100 bitmap, so later copies of
                // bmp still work.
                this.bmp = new Bitmap(200, 100);
            }
            pb_disp.Image = new Bitmap(this.bmp);
            pb_disp.SizeMode = PictureBoxSizeMode.StretchImage;
        }

        /// <summary>
        /// 设置背景图
        /// </summary>
        public void SetBackGround(System.IO.Stream bmpstream)
        {
            try
            {
                this.bmp = new Bitmap(bmpstream);
            }
            catch
            {
                this.bmp = new Bitmap(200, 100);
            }
            pb_disp.Image = new Bitmap(this.bmp);
            pb_disp.SizeMode = PictureBoxSizeMode.StretchImage;
        }

        /// <summary>
        /// 发送连接信号
        /// </summary>
        public void SendingToPoint(string name)
        {
            // Without a background there is no image to draw on.
            if (((Bitmap)pb_disp.Image) == null) return;

            // Stopping first wipes the image back to the background, so a previous target's dashes
            // do not remain.
            if (Started) StopSending();         //正在发送时先停止

            currentPC = null;

            //从所有列表中，筛选出与name相同的项（应该只能有1个相同的项）
            foreach (var item in EndPts)
            {
                // The first item with the name wins; an unknown name leaves nothing running.
                if (item.name == name)
                {
                    currentPC = item;
                    break;
                }
            }
            if (currentPC == null) return;

            // A target sent again loses its green line until SurveyDone marks it done again.
            currentPC.isDrawDone = false;       //开始画时要把done属性取消掉

            if (currentPC.ptList == null)       //如果线光环失效了（一般第一次画一定会失效）
            {
                currentPC.ptList = CreateList(pt0, currentPC.pt);   //重生成
            }

            // Example: the list for a 100 pixel line with L0 20 and L1 10 has 8 points, so 4
            // dashes.
            maxindex = currentPC.ptList.Count / 2;
            index = 0;                                          //index清0
            TimerTst.Enabled = true;
            Started = true;
        }

        /// <summary>
        /// 停止发送信号
        /// </summary>
        public void StopSending()
        {
            //不复制原貌，不能画新连线
            pb_disp.Image = new Bitmap(bmp);
            Started = false;
            TimerTst.Enabled = false;
        }

        /// <summary>
        /// Ends the current send, then gives the wiped image green lines to every done target, the
        /// current one included.
        /// </summary>
        public void SurveyDone()
        {
            if (currentPC == null) return;

            StopSending();
            currentPC.isDrawDone = true;            //已经画完一次了
            currentPC = null;

            // StopSending has just replaced the image with a clean copy, so all green lines are
            // drawn again.
            var gra = Graphics.FromImage((Bitmap)pb_disp.Image);
            foreach (var item in EndPts)
            {
                if (item.isDrawDone)                //画过的结束点（含当前结束点）：用绿色划线
                {
                    gra.DrawLine(penG, pt0.X, pt0.Y, item.pt.X, item.pt.Y);
                }
                else                                //没画过的：不用划线
                {
                    continue;
                }
            }
            gra.Dispose();
        }

        /// <summary>
        /// 生成线光环
        /// </summary>
        private List<Point> CreateList(Point c, Point e)
        {
            double L = Math.Sqrt(Math.Pow(c.X - e.X, 2) + Math.Pow(c.Y - e.Y, 2));      //需要串起的线的长度
            // An empty list gives maxindex 0, so the timer only resets the image and draws no red
            // dash.
            if (L < 1) return new List<Point>();                                        //长度太短，光环画不出来

            List<Point> pts = new List<Point>();                //将使用的容器

            pts.Add(c);                                         //先加进去一个点c.

            // The step is read through L0 and L1, so a change to either property must clear every
            // cached ptList. Both setters do that, and rebuild the list being drawn.
            double elF = L0 + L1;                               //除头除尾中间需要的点的距离:elF
            // elF only decides how many steps fit; the points themselves are spaced by L0 + L1.
            elF = elF < 5 ? 5 : elF;                            //太短了手动赋值成5像素
            Point pt2;                                          //自加的一个端点
            Point pt1 = new Point(c.X, c.Y);                    //初始化工作点
            int x = 0;
            int y = 0;

            // Offsets of length L0 and L1 along the line; casting each to int can shift a point by
            // a pixel.
            double childX1 = L0 * (e.X - c.X) / L;              //拆分，提高速度
            double childY1 = L0 * (e.Y - c.Y) / L;              //拆分，提高速度
            double childX2 = L1 * (e.X - c.X) / L;              //拆分，提高速度
            double childY2 = L1 * (e.Y - c.Y) / L;              //拆分，提高速度

            int index = 0;
            // Each step adds pt2, L1 before the step's position, then pt1 at it, so dashes run
            // from one pt1 to the next pt2 with gaps of L1. Example: from (0,0) to (100,0) with L0
            // 20 and L1 10, steps add (20,0),(30,0), (50,0),(60,0), (80,0),(90,0) until L - elF
            // falls to -20, giving dashes 0–20, 30–50, 60–80 and 90–100.
            while (L - elF > 1)
            {
                index++;

                x = c.X - (int)childX2 + (int)((childX1 + childX2) * index);
                y = c.Y - (int)childY2 + (int)((childY1 + childY2) * index);
                pt2 = new Point(x, y);
                x = c.X + (int)((childX1 + childX2) * index);
                y = c.Y + (int)((childY1 + childY2) * index);
                pt1 = new Point(x, y);
                pts.Add(pt2);
                pts.Add(pt1);
                L -= elF;
            }

            pts.Add(e);                                         //加入终点
            return pts;
        }

        /// <summary>
        /// 光环绳子深化刷新事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimerTst_Tick(object sender, EventArgs e)
        {
            // With no target selected the timer switches itself off.
            if (currentPC == null)
            {
                TimerTst.Enabled = false;
                return;
            }

            if (((Bitmap)pb_disp.Image) == null)
            {
                TimerTst.Enabled = false;
                return;
            }

            var gra = Graphics.FromImage((Bitmap)pb_disp.Image);
            // Each tick draws the dash from point 2*index to point 2*index+1.
            if (maxindex != index)
            {
                gra.DrawLine(penR, currentPC.ptList[2 * index].X, currentPC.ptList[2 * index].Y, currentPC.ptList[1 + 2 * index].X, currentPC.ptList[1 + 2 * index].Y);
                index++;                    //画新图
            }
            else
            {
                // After the last dash the shown image is disposed and replaced by a clean copy, so
                // the dashes start over on the next tick.
                gra.Dispose();
                pb_disp.Image.Dispose();
                pb_disp.Image = new Bitmap(bmp);
                index = 0;                  //画完下一次重新画
                gra = Graphics.FromImage((Bitmap)pb_disp.Image);
            }

            // Green lines go to the measured targets only, as SurveyDone draws them.
            foreach (var item in EndPts)
            {
                // Redrawn on every tick because a reset in the branch above wipes them.
                if (item.isDrawDone)
                    gra.DrawLine(penG, pt0.X, pt0.Y, item.pt.X, item.pt.Y);
            }
            gra.Dispose();

            // Drawing into the Image does not repaint the PictureBox, so the control is refreshed
            // by hand.
            this.Refresh();
        }
    }
}
