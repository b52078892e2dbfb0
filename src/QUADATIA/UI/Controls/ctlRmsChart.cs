/*
 * Shows a collection of points as either a pannable, zoomable plane plot or a ten-class histogram
 * of their x, y or h values. All drawing happens in OnPaintBackground, which keeps two bitmaps.
 * The inner buffer receives the current view, is copied into the control-sized back buffer at
 * offset 3,3, and the back buffer is drawn to the screen in one step. The plane view reads a
 * transform and range that GetScale fits to the points; mouse panning and the zoom buttons change
 * them by ref and then invalidate. The previous and next buttons cycle Appearance through the four
 * chart types, which also updates the caption and zoom button visibility.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using QUADATIA.UI.ChartHelper;
using QUADATIA.UI.Geometry;

namespace QUADATIA.UI.Controls
{
    /// <summary>
    /// Chart control which enables visualization of RMS data
    /// </summary>
    public class ctlRmsChart : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Shared by every view. SetPoints and AddPoint only append to it and do not repaint, and
        /// GetScale reads its Xmin, Ymin, Xmax and Ymax bounds.
        /// </summary>
        public RCPointCollection Points = new RCPointCollection();

        /// <summary>
        /// _left and _top stay 0 in this code; _width and _height are reset to the buffer size
        /// whenever the buffer is rebuilt, and frame the plane grid and histogram box.
        /// </summary>
        private int _left;
        private int _top;
        private int _width = 200;
        private int _height = 200;
        /// <summary>
        /// Right and bottom end coordinates for grid lines and tick marks, set together with _width
        /// and _height.
        /// </summary>
        private int minx = 200;
        private int miny = 200;

        private ChartType cType = ChartType.Plane;
        /// <summary>
        /// Type of the graphical output
        /// </summary>
        public enum ChartType
        {
            Histogram_X = 0,
            Histogram_Y = 1,
            Histogram_H = 2,
            Plane = 3
        }

        /// <summary>
        /// Maps between world and screen coordinates. GetScale sets it, and Translate and
        /// ZoomToFactor update it together with range.
        /// </summary>
        private ChartScale.Transform transform;
        private ChartScale.ORange range;
        /// <summary>
        /// Both screen extents stay fixed at 200 by 200 and are not updated on resize, so fitting,
        /// panning and zooming work against that area.
        /// </summary>
        private ChartScale.ORange screenRange = new ChartScale.ORange(0d, 0d, 200d, 200d);

        private Rectangle screenRectangle = new Rectangle(0, 0, 200, 200);
        /// <summary>
        /// buffer holds only the chart area; backBuffer covers the whole control and receives the
        /// base background plus buffer.
        /// </summary>
        private Bitmap buffer;
        private Bitmap backBuffer;

        private Color itemCountColor = Color.Blue;
        private Color averageColor = Color.Black;
        private Color pillarColor = Color.LightGreen;

        /// <summary>
        /// Chooses between the two caption texts of each histogram when Appearance is set; changing
        /// it later does not update an already shown caption.
        /// </summary>
        private bool xyh = true;

        /// <summary>
        /// mouseDownPoint tells a click from a drag on release; lastMousePoint holds the previous
        /// position so each pan step moves only by the new delta.
        /// </summary>
        private Point mouseDownPoint;
        private Point lastMousePoint;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lblOutputText;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnPrevious;
        private System.Windows.Forms.Button btnZoomIn;
        private System.Windows.Forms.Button btnZoomOut;

        public Color PillarColor
        {
            get { return this.pillarColor; }
            set { this.pillarColor = value; }
        }

        public Color ItemCountColor
        {
            get { return this.itemCountColor; }
            set { this.itemCountColor = value; }
        }

        public Color AverageColor
        {
            get { return this.averageColor; }
            set { this.averageColor = value; }
        }

        public ChartType Appearance
        {
            get
            {
                return cType;
            }
            set
            {
                // The setter only updates caption and buttons and does not repaint; the navigation
                // buttons call Invalidate themselves.
                this.cType = value;
                switch (this.cType)
                {
                    case ChartType.Histogram_X:
                        lblOutputText.Text = IsXyh ? Properties.Resources.TXT_HISTOGRAM_X : Properties.Resources.TXT_HISTOGRAM_N;
                        // Zooming applies only to the plane, so the zoom buttons are hidden for
                        // every histogram.
                        btnZoomOut.Visible = btnZoomIn.Visible = false;
                        break;
                    case ChartType.Histogram_Y:
                        lblOutputText.Text = IsXyh ? Properties.Resources.TXT_HISTOGRAM_Y : Properties.Resources.TXT_HISTOGRAM_E;
                        btnZoomOut.Visible = btnZoomIn.Visible = false;
                        break;
                    case ChartType.Histogram_H:
                        lblOutputText.Text = IsXyh ? Properties.Resources.TXT_HISTOGRAM_H : Properties.Resources.TXT_HISTOGRAM_Z;
                        btnZoomOut.Visible = btnZoomIn.Visible = false;
                        break;
                    case ChartType.Plane:
                        lblOutputText.Text = Properties.Resources.TXT_PLANE;
                        btnZoomOut.Visible = btnZoomIn.Visible = true;
                        break;
                    default:
                        break;
                }
            }
        }

        public bool IsXyh
        {
            get { return xyh; }
            set { xyh = value; }
        }

        /// <summary>
        /// Initialize a new instance of RmsChart usercontrol class
        /// </summary>
        public ctlRmsChart()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // A 1 by 1 placeholder so the first paint can read its size; that paint replaces it
            // with a correctly sized bitmap.
            this.buffer = new Bitmap(1, 1);
        }

        /// <summary>
        /// Draws the chart of the current type into the background
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // The back buffer is recreated whenever the control size changes, so the final
            // DrawImage covers the control exactly.
            if (backBuffer == null)
                backBuffer = new Bitmap(this.Width, this.Height);

            if (backBuffer.Width != this.Width || backBuffer.Height != this.Height)
            {
                backBuffer.Dispose();
                backBuffer = new Bitmap(this.Width, this.Height);
            }

            // The chart area is 6 pixels narrower than the control and ends 3 pixels above the
            // previous button. With the designer layout of 206 by 234 and btnPrevious.Top at 206,
            // this gives 200 by 203.
            if (buffer.Width != this.Width - 6 || buffer.Height != btnPrevious.Top - 3)
            {
                buffer.Dispose();
                buffer = new Bitmap(this.Width - 6, btnPrevious.Top - 3);
                // The frame and grid ends follow the new buffer size.
                minx = _width = buffer.Width;
                miny = _height = buffer.Height;
            }

            Graphics backGraphics = Graphics.FromImage(backBuffer);
            // The base background is painted into the back buffer rather than onto the screen, so
            // the whole image is composed off screen first.
            PaintEventArgs arg = new PaintEventArgs(backGraphics, this.ClientRectangle);
            base.OnPaintBackground(arg);

            Graphics gfx = Graphics.FromImage(buffer);
            gfx.Clear(this.BackColor);

            Pen pen = new Pen(Color.Blue);
            Brush brush = new SolidBrush(Color.Blue);
            Font f = new Font(Properties.Resources.FONTS_TAHOMA, 8f, FontStyle.Regular);
            double[] values;
            int counter;

            // Each histogram case copies one coordinate into a fresh array. DrawHistogram sorts
            // that copy, so Points keeps its order.
            switch (Appearance)
            {
                case ChartType.Histogram_X:
                    DrawFrame(gfx);
                    values = new double[Points.Count];
                    for (counter = 0; counter < Points.Count; counter++)
                        values[counter] = Points[counter].x;
                    DrawHistogram(gfx, values);
                    break;
                case ChartType.Histogram_Y:
                    DrawFrame(gfx);
                    values = new double[Points.Count];
                    for (counter = 0; counter < Points.Count; counter++)
                        values[counter] = Points[counter].y;
                    DrawHistogram(gfx, values);
                    break;
                case ChartType.Histogram_H:
                    DrawFrame(gfx);
                    values = new double[Points.Count];
                    for (counter = 0; counter < Points.Count; counter++)
                        values[counter] = Points[counter].h;
                    DrawHistogram(gfx, values);
                    break;
                case ChartType.Plane:
                    DrawPlane(gfx);
                    // The visible world window comes from the control corners. Taking min and max
                    // makes the test independent of which corner maps to the smaller value.
                    WorldPoint topLeft = ChartScale.ToWorld(transform, 0, 0);
                    WorldPoint bottomRight = ChartScale.ToWorld(transform, this.Width, this.Height);
                    double xMin = Math.Min(topLeft.X, bottomRight.X);
                    double xMax = Math.Max(topLeft.X, bottomRight.X);
                    double yMin = Math.Min(topLeft.Y, bottomRight.Y);
                    double yMax = Math.Max(topLeft.Y, bottomRight.Y);

                    foreach (RCPoint point in Points)
                    {
                        // Points outside the window are skipped. Each visible one is drawn as a
                        // cross with arms 2 pixels long and its ID just to the right.
                        if (point.x >= xMin && point.x <= xMax && point.y >= yMin && point.y <= yMax)
                        {
                            Point screenPoint = ChartScale.ToScreen(transform, point.x, point.y);

                            gfx.DrawLine(pen, screenPoint.X - 2, screenPoint.Y, screenPoint.X + 2, screenPoint.Y);
                            gfx.DrawLine(pen, screenPoint.X, screenPoint.Y - 2, screenPoint.X, screenPoint.Y + 2);
                            gfx.DrawString(point.ID, f, brush, screenPoint.X + 4, screenPoint.Y - 5);
                        }
                    }
                    break;
                default:
                    break;
            }

            f.Dispose();
            brush.Dispose();
            pen.Dispose();

            // The chart area is copied 3 pixels in from the top left, matching the 6-pixel width
            // reduction when the buffer was sized.
            backGraphics.DrawImage(buffer, 3, 3);
            e.Graphics.DrawImage(backBuffer, 0, 0);

            gfx.Dispose();
            backGraphics.Dispose();
        }

        /// <summary>
        /// Draw the grid and the scale bar of the plane view
        /// </summary>
        /// <param name="gfx"></param>
        private void DrawPlane(Graphics gfx)
        {
            // Draws a 10 by 10 grid with integer cell sizes; a 200-pixel wide buffer gives cells
            // 20 pixels wide.
            Pen gridPen = new Pen(Color.LightGray);
            Pen scalePen = new Pen(Color.Black);
            SolidBrush brush = new SolidBrush(Color.Black);
            int cellWidth = buffer.Width / 10;
            int cellHeight = buffer.Height / 10;

            gfx.DrawRectangle(gridPen, _left, _top, _width, _height);

            for (int i = 0; i < 10; i++)
            {
                gfx.DrawLine(gridPen, _left, i * cellHeight + _top, minx, i * cellHeight + _top);
                gfx.DrawLine(gridPen, i * cellWidth + _left, _top, i * cellWidth + _left, miny);
            }

            // The scale bar spans the ninth column on the tenth row line, with 5-pixel end ticks
            // pointing up.
            gfx.DrawLine(scalePen, cellWidth * 8, 9 * cellHeight, cellWidth * 8, 9 * cellHeight - 5);
            gfx.DrawLine(scalePen, cellWidth * 8, 9 * cellHeight, cellWidth * 9, 9 * cellHeight);
            gfx.DrawLine(scalePen, cellWidth * 9, 9 * cellHeight, cellWidth * 9, 9 * cellHeight - 5);

            // The bar label is the world distance covered by one cell width, found by mapping
            // pixels 0 and cellWidth on the top row to world points. It is shown with three
            // decimals.
            WorldPoint origin = ChartScale.ToWorld(transform, 0, 0);
            WorldPoint end = ChartScale.ToWorld(transform, cellWidth, 0);
            double length = Math.Sqrt(Math.Pow(origin.X - end.X, 2d) + Math.Pow(origin.Y - end.Y, 2d));

            gfx.DrawString(length.ToString("F3"), this.Font, brush, cellWidth * 8, 9 * cellHeight + 2);

            gridPen.Dispose();
            scalePen.Dispose();
            brush.Dispose();
        }

        /// <summary>
        /// Draw the frame and the tick marks of a histogram
        /// </summary>
        /// <param name="gfx"></param>
        private void DrawFrame(Graphics gfx)
        {
            // The frame box follows the buffer size, but the ticks are spaced a fixed 20 pixels
            // apart and are 2 pixels long on all four edges.
            Pen pen = new Pen(Color.Black);

            gfx.DrawRectangle(pen, _left, _top, _width, _height);

            for (int i = 0; i < 10; i++)
            {
                gfx.DrawLine(pen, _left, i * 20 + _top, _left + 2, i * 20 + _top);
                gfx.DrawLine(pen, minx - 2, i * 20 + _top, minx, i * 20 + _top);
                gfx.DrawLine(pen, i * 20 + _left, miny, i * 20 + _left, miny - 2);
                gfx.DrawLine(pen, i * 20 + _left, _top, i * 20 + _left, _top + 2);
            }

            pen.Dispose();
        }

        /// <summary>
        /// Draw a histogram of the given values in ten classes
        /// </summary>
        /// <param name="gfx"></param>
        /// <param name="values"></param>
        private void DrawHistogram(Graphics gfx, double[] values)
        {
            // counts holds the number of values per class; sorted is a copy ordered to find the
            // two fullest classes.
            int[] counts = new int[10];
            int[] sorted = new int[10];
            SolidBrush brush;
            SizeF size;

            // Empty input shows the TXT_LESS message centred in a fixed 200 by 200 area and
            // returns before values[0] is read.
            if (values.Length <= 0)
            {
                brush = new SolidBrush(Color.Black);
                size = gfx.MeasureString(Properties.Resources.TXT_LESS, this.Font);
                gfx.DrawString(Properties.Resources.TXT_LESS, this.Font, brush, (200f - size.Width) / 2f, (200f - size.Height) / 2f);
                brush.Dispose();
                return;
            }

            // Sorts the passed array in place. The classes are ten steps of one ninth of the value
            // span, so values from 2 to 20 give a step of 2 and a first limit of 4.
            Array.Sort(values);
            double step = (values[values.Length - 1] - values[0]) / 9d;
            double limit = values[0] + step;

            // values holds one entry per point here, so ten or fewer points also show the TXT_LESS
            // message instead of bars.
            if (Points.Count <= 10)
            {
                brush = new SolidBrush(Color.Black);
                size = gfx.MeasureString(Properties.Resources.TXT_LESS, this.Font);
                gfx.DrawString(Properties.Resources.TXT_LESS, this.Font, brush, (200f - size.Width) / 2f, (200f - size.Height) / 2f);
                brush.Dispose();
                return;
            }

            int bucket = 0;
            // Values are sorted, so the limit only moves up; each value above the current limit
            // moves on class by class until it lies under that class's limit, and is counted
            // there.
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i] <= limit)
                {
                    counts[bucket]++;
                }
                else
                {
                    // The bucket < 9 check keeps the last class as a catch-all, so rounding at the
                    // top end cannot index past counts.
                    while (values[i] > limit && bucket < 9)
                    {
                        limit += step;
                        bucket++;
                    }
                    counts[bucket]++;
                }
            }

            // IndexOf returns the first class holding a given count, so when the two largest
            // counts are equal, first and second are the same class.
            Array.Copy(counts, sorted, counts.Length);
            Array.Sort(sorted);
            // A double, so counts[i] / maxCount is a fraction rather than integer division; it is
            // at least 1 because more than ten values were counted.
            double maxCount = sorted[sorted.Length - 1];
            int first = Array.IndexOf(counts, sorted[sorted.Length - 1]);
            int second = Array.IndexOf(counts, sorted[sorted.Length - 2]);

            // indices[0] and indices[1] hold the first and last index in the sorted values of the
            // fullest class; indices[2] and indices[3] do the same for the second fullest.
            // Example: counts 3, 5, ... give first=1, indices[0]=3 and indices[1]=5+3-1=7.
            int[] indices = new int[4];
            for (int i = 0; i < first; i++)
                indices[0] += counts[i];
            indices[1] = counts[first] + indices[0] - 1;
            for (int i = 0; i < second; i++)
                indices[2] += counts[i];
            indices[3] = counts[second] + indices[2] - 1;

            // The average of the four boundary values of the two fullest classes. When all values
            // are equal the step is 0 and the average is shown as 0.
            double average = step == 0d ? 0d : (values[indices[0]] + values[indices[1]] + values[indices[2]] + values[indices[3]]) / 4d;

            SolidBrush pillarBrush = new SolidBrush(pillarColor);
            SolidBrush averageBrush = new SolidBrush(averageColor);
            Pen pen = new Pen(Color.Black);
            // Each pillar is one tenth of the buffer width. Heights are scaled so the fullest
            // class reaches 80 percent of the buffer height; with a height of 203, a count of 5
            // against a maximum of 10 gives (int)81.2 = 81 pixels.
            int width = buffer.Width / 10;

            for (int i = 0; i < counts.Length; i++)
            {
                // Empty classes get no pillar but still receive a count label in the next loop.
                if (counts[i] == 0)
                    continue;
                int height = (int)(counts[i] / maxCount * buffer.Height * 0.8);
                Rectangle pillar = new Rectangle(i * width, buffer.Height - height, width, height);
                gfx.FillRectangle(pillarBrush, pillar);
                gfx.DrawRectangle(pen, pillar);
            }

            SolidBrush countBrush = new SolidBrush(itemCountColor);
            for (int i = 0; i < counts.Length; i++)
            {
                // Each count is drawn 15 pixels above its pillar top; for an empty class that is
                // 15 pixels above the bottom edge.
                gfx.DrawString(counts[i].ToString(), this.Font, countBrush, i * width, buffer.Height - (int)(counts[i] / maxCount * buffer.Height * 0.8) - 15);
            }

            gfx.DrawString(average.ToString("F4"), this.Font, averageBrush, 3f, 5f);

            averageBrush.Dispose();
            pillarBrush.Dispose();
            pen.Dispose();
            countBrush.Dispose();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Repaints after a resize so OnPaintBackground rebuilds both bitmaps at the new size.
            this.Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Press positions are recorded only in the plane view, since only that view pans.
            if (cType == ChartType.Plane)
            {
                lastMousePoint.X = mouseDownPoint.X = e.X;
                lastMousePoint.Y = mouseDownPoint.Y = e.Y;
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (cType == ChartType.Plane)
            {
                // Only a left-button drag pans. Updating lastMousePoint afterwards makes each move
                // apply only the distance since the previous event.
                if (e.Button == MouseButtons.Left)
                {
                    ChartScale.Translate(ref transform, ref range, e.X - lastMousePoint.X,
                        e.Y - lastMousePoint.Y, screenRectangle);
                    lastMousePoint.X = e.X;
                    lastMousePoint.Y = e.Y;
                    this.Invalidate();
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            WorldPoint point;
            if (cType == ChartType.Plane)
            {
                // A release where the press was counts as a click and shows the world coordinate;
                // any other release pans by the rest of the movement.
                if (e.X == mouseDownPoint.X && e.Y == mouseDownPoint.Y)
                {
                    // The mouse position is in control coordinates and is converted with the same
                    // transform used for drawing.
                    point = ChartScale.ToWorld(transform, e.X, e.Y);
                    MessageBox.Show(point.X.ToString("F3") + "," + point.Y.ToString("F3"));
                }
                else
                {
                    // Applies the remaining offset since the last move event, so the total pan
                    // equals the full drag.
                    ChartScale.Translate(ref transform, ref range, e.X - lastMousePoint.X,
                            e.Y - lastMousePoint.Y, screenRectangle);
                    this.Invalidate();
                }
            }

            base.OnMouseUp(e);
        }

        private void btnZoomIn_Click(object sender, System.EventArgs e)
        {
            // Zoom in passes a factor of 0.5 and zoom out passes 2, both against the fixed screen
            // rectangle.
            ChartScale.ZoomToFactor(ref transform, ref range, 0.5, screenRectangle);
            this.Invalidate();
        }

        private void btnZoomOut_Click(object sender, System.EventArgs e)
        {
            ChartScale.ZoomToFactor(ref transform, ref range, 2d, screenRectangle);
            this.Invalidate();
        }

        public void SetPoints(RCPoint[] pts)
        {
            // Appends to any existing points rather than replacing them. GetScale must be called
            // afterwards to refit the plane view and repaint.
            Points.AddRange(pts);
        }

        public void SetPoints(List<RCPoint> pts)
        {
            Points.AddRange(pts);
        }

        public void AddPoint(RCPoint pt)
        {
            Points.Add(pt);
        }

        public void GetScale()
        {
            // Fits the world range to the points' bounding box and maps it onto the fixed 200 by
            // 200 screen range. The plane view, panning and zooming all read the resulting
            // transform.
            range = new ChartScale.ORange(Points.Xmin, Points.Ymin, Points.Xmax, Points.Ymax);
            transform = ChartScale.CalculateRange(range, screenRange);
            this.Invalidate();
        }

        private void btnPrevious_Click(object sender, System.EventArgs e)
        {
            // Wraps from Histogram_X (0) back to Plane (3).
            int local = (int)this.Appearance - 1;
            if (local < 0)
                this.Appearance = ChartType.Plane;
            else
                this.Appearance = (ChartType)local;
            this.Invalidate();
        }

        private void btnNext_Click(object sender, System.EventArgs e)
        {
            int i = (int)this.Appearance + 1;

            // Wraps from Plane (3) to Histogram_X (0).
            if (i > 3)
            {
                this.Appearance = ChartType.Histogram_X;
            }
            else
            {
                this.Appearance = (ChartType)i;
            }
            this.Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the caption and the four buttons for a 206 by 234 control. The position of
        /// btnPrevious here also sets the height of the chart area buffer.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblOutputText = new System.Windows.Forms.Label();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnPrevious = new System.Windows.Forms.Button();
            this.btnZoomIn = new System.Windows.Forms.Button();
            this.btnZoomOut = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.lblOutputText.Font = new System.Drawing.Font(Properties.Resources.FONTS_TAHOMA, 14F, System.Drawing.FontStyle.Bold);
            this.lblOutputText.ForeColor = System.Drawing.Color.Black;
            this.lblOutputText.Location = new System.Drawing.Point(27, 206);
            this.lblOutputText.Name = "lblParameters";
            this.lblOutputText.Size = new System.Drawing.Size(152, 25);
            this.lblOutputText.Text = Properties.Resources.TXT_PLANE;
            this.lblOutputText.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnNext.BackColor = System.Drawing.Color.Silver;
            this.btnNext.Font = new System.Drawing.Font(Properties.Resources.FONTS_TAHOMA, 12F, System.Drawing.FontStyle.Regular);
            this.btnNext.Location = new System.Drawing.Point(178, 206);
            this.btnNext.Name = "btnRight";
            this.btnNext.Size = new System.Drawing.Size(25, 25);
            this.btnNext.TabIndex = 5;
            this.btnNext.Text = ">";
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            this.btnPrevious.BackColor = System.Drawing.Color.Silver;
            this.btnPrevious.Font = new System.Drawing.Font(Properties.Resources.FONTS_TAHOMA, 12F, System.Drawing.FontStyle.Regular);
            this.btnPrevious.Location = new System.Drawing.Point(3, 206);
            this.btnPrevious.Name = "btnLeft";
            this.btnPrevious.Size = new System.Drawing.Size(25, 25);
            this.btnPrevious.TabIndex = 5;
            this.btnPrevious.Text = "<";
            this.btnPrevious.Click += new System.EventHandler(this.btnPrevious_Click);
            this.btnZoomIn.BackColor = System.Drawing.Color.Silver;
            this.btnZoomIn.Font = new System.Drawing.Font(Properties.Resources.FONTS_TAHOMA, 12F, System.Drawing.FontStyle.Regular);
            this.btnZoomIn.Location = new System.Drawing.Point(178, 3);
            this.btnZoomIn.Name = "btnUp";
            this.btnZoomIn.Size = new System.Drawing.Size(25, 25);
            this.btnZoomIn.TabIndex = 5;
            this.btnZoomIn.Text = Properties.Resources.TXT_ZOOM_IN;
            this.btnZoomIn.Click += new System.EventHandler(this.btnZoomIn_Click);
            this.btnZoomOut.BackColor = System.Drawing.Color.Silver;
            this.btnZoomOut.Font = new System.Drawing.Font(Properties.Resources.FONTS_TAHOMA, 12F, System.Drawing.FontStyle.Regular);
            this.btnZoomOut.Location = new System.Drawing.Point(178, 34);
            this.btnZoomOut.Name = "btnDown";
            this.btnZoomOut.Size = new System.Drawing.Size(25, 25);
            this.btnZoomOut.TabIndex = 5;
            this.btnZoomOut.Text = Properties.Resources.TXT_ZOOM_OUT;
            this.btnZoomOut.Click += new System.EventHandler(this.btnZoomOut_Click);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.btnZoomOut);
            this.Controls.Add(this.btnZoomIn);
            this.Controls.Add(this.btnPrevious);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.lblOutputText);
            this.Name = "ctlRmsChart";
            this.Size = new System.Drawing.Size(206, 234);
            this.ResumeLayout(false);
        }
    }
}
