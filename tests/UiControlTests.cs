using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using QUADATIA.Data;
using QUADATIA.UI;
using QUADATIA.UI.Controls;
using Xunit;
using InputType = QUADATIA.CoordSetCE.InputType;

namespace QUADATIA.Tests
{
    /// <summary>
    /// The UI controls (006): each draws what it is fed, and the inputs turn text into values.
    /// </summary>
    public class UiControlTests
    {
        static Bitmap Render(Control control)
        {
            Bitmap bitmap = new Bitmap(control.Width, control.Height);
            control.DrawToBitmap(bitmap, new Rectangle(0, 0, control.Width, control.Height));
            return bitmap;
        }

        static bool Differ(Bitmap a, Bitmap b)
        {
            for (int x = 0; x < a.Width; x++)
                for (int y = 0; y < a.Height; y++)
                    if (a.GetPixel(x, y) != b.GetPixel(x, y))
                        return true;
            return false;
        }

        static void Mouse(Control control, string name, int x, int y)
        {
            typeof(Control).GetMethod("OnMouse" + name, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }

        [Fact]
        public void IndicatorsDrawWhatTheyAreFed()
        {
            ctlCompass compass = new ctlCompass { Size = new Size(100, 100) };
            Bitmap north = Render(compass);
            compass.Azimuth = Math.PI / 2;
            Assert.True(Differ(north, Render(compass)));

            ctlSatInViewIndicator satellites = new ctlSatInViewIndicator { Size = new Size(90, 24) };
            Bitmap none = Render(satellites);
            satellites.SatInCommon = 7;
            satellites.SatInView = 12;
            satellites.PDOP = 1.6;
            Assert.True(Differ(none, Render(satellites)));

            ctlSolutionTypeIndicator solution = new ctlSolutionTypeIndicator { Size = new Size(90, 24) };
            solution.SolutionTypeLevel = 0;
            Bitmap fixedSolution = Render(solution);
            solution.SolutionTypeLevel = 6;
            Assert.True(Differ(fixedSolution, Render(solution)));

            ctlPPCBatteryStatusIndicator handheld = new ctlPPCBatteryStatusIndicator { Size = new Size(40, 20) };
            handheld.Voltage = 1;
            Bitmap high = Render(handheld);
            handheld.Voltage = 4;
            Assert.True(Differ(high, Render(handheld)));
        }

        [Fact]
        public void ReceiverBatteryShowsItsLevelAndTellsItOnClick()
        {
            ctlReceiverBatteryStatusIndicator battery = new ctlReceiverBatteryStatusIndicator();
            battery.Voltage = 80;
            Bitmap full = Render(battery);
            battery.Voltage = 10;
            Assert.True(Differ(full, Render(battery)));
            using (MessageBoxes boxes = new MessageBoxes())
            {
                typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(battery, new object[] { EventArgs.Empty });
                Application.DoEvents();
                Assert.Contains("10", boxes.Texts[0]);
            }
        }

        [Fact]
        public void HistogramDrawsOntoTheSurfaceBeingPainted()
        {
            ctlHistogram histogram = new ctlHistogram { Size = new Size(200, 150) };
            histogram.HorizontalMax = 10;
            histogram.VerticalMax = 10;
            Bitmap empty = Render(histogram);
            for (int i = 0; i < 10; i++)
                histogram.ListData.Add(new HistogramItem(i, (i * 7) % 10));
            Assert.True(Differ(empty, Render(histogram)));
        }

        [Fact]
        public void RmsChartPansWithAStraightDragAndTellsThePointClicked()
        {
            ctlRmsChart chart = new ctlRmsChart { Size = new Size(200, 200) };
            chart.AddPoint(new RCPoint("P1", 10, 10, 1));
            chart.AddPoint(new RCPoint("P2", 20, 15, 2));
            chart.GetScale();
            using (MessageBoxes boxes = new MessageBoxes())
            {
                Mouse(chart, "Down", 50, 50);
                Mouse(chart, "Up", 50, 50);
                Application.DoEvents();
                // A level drag of 30 pixels moves the chart with the pointer.
                Mouse(chart, "Down", 20, 20);
                Mouse(chart, "Up", 50, 20);
                Application.DoEvents();
                Mouse(chart, "Down", 80, 50);
                Mouse(chart, "Up", 80, 50);
                Application.DoEvents();
                Assert.Equal(2, boxes.Texts.Count);
                Assert.Equal(boxes.Texts[0], boxes.Texts[1]);
            }
        }

        [Fact]
        public void RmsChartHistogramPutsAnOutlierInTheLastClass()
        {
            ctlRmsChart chart = new ctlRmsChart { Size = new Size(200, 200), Appearance = ctlRmsChart.ChartType.Histogram_X };
            for (int i = 0; i < 11; i++)
                chart.AddPoint(new RCPoint("P" + i, 0, 0, 0));
            Bitmap alike = Render(chart);
            chart.AddPoint(new RCPoint("far", 9, 0, 0));
            Assert.True(Differ(alike, Render(chart)));
            chart.AddPoint(new RCPoint("near", 4, 0, 0));
            chart.Points.Sort();
            Assert.Equal(new[] { 0.0, 4.0, 9.0 }, new[] { chart.Points[10].x, chart.Points[11].x, chart.Points[12].x });
        }

        [Fact]
        public void MapDrawsStakePointsAndCursorWhereTheConvertorPutsThem()
        {
            QUADATIAMapCE map = new QUADATIAMapCE { Size = new Size(300, 200) };
            StakePointCollection stakes = new StakePointCollection();
            BrabeRo.Data.TSStakePoint stake = new BrabeRo.Data.TSStakePoint { PointName = "S1" };
            stake.Xyh.x = 1000;     // north
            stake.Xyh.y = 500;      // east
            stakes.Add(stake);
            map.DrawBackground += stakes.Draw;
            map.CreateControl();
            Render(map);
            map.AutoFit(600, 400, 1050, 950);
            Bitmap withoutCursor = Render(map);
            ScreenPointConvertor convertor = map.Converter;
            double x = 0, y = 0;
            convertor.ToClientPoint(500, 1000, ref x, ref y);
            // The stake is drawn as a circle of radius 5 around its place.
            Assert.Equal(Color.Black.ToArgb(), withoutCursor.GetPixel((int)x + 5, (int)y).ToArgb());
            map.DrawCurrentCursor += (g, spc) => QUADATIAMapCE.DefaultDrawCurrentCursor(450, 980, 0, Color.Red, g, spc, CursorStyles.Arrow, map);
            map.Invalidate();
            Assert.True(Differ(withoutCursor, Render(map)));
            bool clicked = false;
            map.Click += (s, e) => clicked = true;
            Mouse(map, "Down", 10, 10);
            Mouse(map, "Up", 10, 10);
            Assert.True(clicked);
        }

        [Theory]
        [InlineData(InputType.Angle, 1.0)]
        [InlineData(InputType.Latitude, -0.5)]
        [InlineData(InputType.Longitude, 2.0)]
        [InlineData(InputType.Longitude, -2.0)]
        [InlineData(InputType.Numeric, 12.75)]
        [InlineData(InputType.Int, 42)]
        public void TypedTextBoxReadsBackItsOwnText(InputType type, double value)
        {
            QUADATIATextBox box = new QUADATIATextBox();
            box.InputType = type;
            box.data = value;
            string text = box.Text;
            QUADATIATextBox again = new QUADATIATextBox();
            again.InputType = type;
            again.Text = text;
            Assert.Equal(value, again.data, 6);
        }

        [Theory]
        [InlineData(InputType.Angle)]
        [InlineData(InputType.Latitude)]
        [InlineData(InputType.Longitude)]
        public void TypedTextBoxEmptiedByCutReadsZero(InputType type)
        {
            QUADATIATextBox box = new QUADATIATextBox();
            box.InputType = type;
            box.data = 0.5;
            box.SelectAll();
            box.SelectedText = "";
            typeof(Control).GetMethod("OnKeyUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(box, new object[] { new KeyEventArgs(Keys.Control | Keys.X) });
            Assert.Equal(0, box.data);
        }

        [Fact]
        public void TypedTextBoxKeepsItsRules()
        {
            QUADATIATextBox box = new QUADATIATextBox();
            box.Text = "12";
            Assert.Equal(12, box.data);
            // Down moves on as Tab does, through the keyboard call of the system.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(box, new object[] { new KeyEventArgs(Keys.Down) });
            box.InputType = InputType.Numeric;
            box.Max = 100;
            Assert.Equal(100, box.Max);
            box.InputType = InputType.Int;
            box.Max = 10;
            box.data = 15;
            Assert.Equal(10, box.data);

            // A west longitude keeps its sign as text given before a box, and as digits typed.
            LongitudeInput west = new LongitudeInput();
            west.strText = "114°15′0-";
            Assert.Equal(-114.25, west.longAngle, 9);
            box.InputType = InputType.Longitude;
            box.Text = "114°15′0-";
            box.SelectionStart = 1;
            typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(box, new object[] { new KeyPressEventArgs('2') });
            Assert.Equal("124°15′0-", box.Text);
            // A value set in radians shows whole minutes as they are, west ones too.
            box.data = -Math.PI / 6;
            Assert.Equal("30°0′0-", box.Text);
            box.data = 0;
            Assert.Equal("0°0′0″", box.Text);

            // An angle set negative reads back negative, in degrees too.
            QUADATIA.UI.AngleInput angle = new QUADATIA.UI.AngleInput { Angle = -30 };
            Assert.Equal(-30, angle.Angle);
            angle.Radian = -Math.PI / 6;
            Assert.Equal(-30, angle.Angle, 6);
            Assert.Equal("-30:0:0", angle.strText);
        }

        [Fact]
        public void RegistrationCodeIsShownInGroupsOfThree()
        {
            TextBox box = new TextBox();
            RegeditCodeInput code = new RegeditCodeInput();
            code.Regist(box);
            code.strText = "1234567";
            Assert.Equal("123 456 7", box.Text);
        }

        [Fact]
        public void SendingPictureDrawsDoneLinesToMeasuredTargetsOnly()
        {
            TSPicControl picture = new TSPicControl { Size = new Size(200, 150) };
            Bitmap background = new Bitmap(200, 150);
            using (Graphics g = Graphics.FromImage(background))
                g.Clear(Color.White);
            picture.SetBackGround(background);
            picture.StartPt = new Point(10, 140);
            picture.EndPts.Add(new ptCollection("A", new Point(190, 140)));
            picture.EndPts.Add(new ptCollection("B", new Point(10, 10)));
            picture.SendingToPoint("A");
            picture.SurveyDone();
            picture.SendingToPoint("B");
            // A new ring size while sending: the dashes are rebuilt, and the animation goes on.
            picture.L0 = 15;
            PictureBox display = null;
            foreach (Control c in picture.Controls)
                display = c as PictureBox ?? display;
            // Let the animation tick a few times while B is being measured.
            int start = Environment.TickCount;
            while (Environment.TickCount - start < 1500)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            Bitmap shown = (Bitmap)display.Image;
            Assert.Equal(Color.Green.ToArgb(), shown.GetPixel(100, 140).ToArgb());
            Assert.NotEqual(Color.Green.ToArgb(), shown.GetPixel(10, 75).ToArgb());
        }

        [Fact]
        public void ButtonsRaiseClickAndBordersShadeByFace()
        {
            ImageButton image = new ImageButton { Size = new Size(80, 30), Text = "Go" };
            QUADATIAButton button = new QUADATIAButton { Size = new Size(80, 30), Text = "Go" };
            int clicks = 0;
            image.Click += (s, e) => clicks++;
            button.Click += (s, e) => clicks++;
            Mouse(image, "Down", 10, 10);
            Mouse(image, "Up", 10, 10);
            button.PerformClick(button, EventArgs.Empty);
            Assert.Equal(2, clicks);

            using (Form parent = new Form())
            {
                BorderedPanel panel = new BorderedPanel { Size = new Size(100, 60), BackColor = Color.Gray };
                parent.Controls.Add(panel);
                Bitmap drawn = Render(panel);
                // Raised: the top-left edges are lighter than the bottom-right ones.
                Assert.True(drawn.GetPixel(0, 30).GetBrightness() > drawn.GetPixel(99, 30).GetBrightness());
                Assert.True(drawn.GetPixel(50, 0).GetBrightness() > drawn.GetPixel(50, 59).GetBrightness());
                RoundLabel label = new RoundLabel { Size = new Size(80, 24), Text = "L" };
                parent.Controls.Add(label);
                QUADATIA.UI.Controls.GroupBox group = new QUADATIA.UI.Controls.GroupBox { Size = new Size(100, 60), Text = "G" };
                parent.Controls.Add(group);
                Assert.True(Differ(Render(new Panel { Size = new Size(80, 24) }), Render(label)));
                Assert.True(Differ(Render(new Panel { Size = new Size(100, 60) }), Render(group)));
            }
        }

        [Fact]
        public void ColorWheelGivesTheHueAndSaturationClicked()
        {
            MyColorWheel wheel = new MyColorWheel { Size = new Size(183, 183) };
            List<Color> picked = new List<Color>();
            wheel.ColorChanged += c => picked.Add(c);
            // Right of the centre at full radius: hue 0, saturation about 100.
            Mouse(wheel, "Down", 91 + 90, 91);
            Mouse(wheel, "Up", 91 + 90, 91);
            Assert.Equal(QUADATIA.UI.Drawing.HSBColor.ToRGB(QUADATIA.UI.Drawing.HSBColor.FromHSB(0, 98, 100)).ToArgb(), picked[picked.Count - 1].ToArgb());
            // Below the centre at half radius: hue 90, saturation 50.
            Mouse(wheel, "Down", 91, 91 + 45);
            Mouse(wheel, "Up", 91, 91 + 45);
            Assert.Equal(QUADATIA.UI.Drawing.HSBColor.ToRGB(QUADATIA.UI.Drawing.HSBColor.FromHSB(90, 49, 100)).ToArgb(), picked[picked.Count - 1].ToArgb());
        }
    }
}
