using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using QUADATIA.CoordLib;
using QUADATIA.CoordSetCE;
using Xunit;
using Editor = QUADATIA.CoordSetCE.CoordSetCE;

namespace QUADATIA.Tests
{
    public class DatumEditorTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "qd-datum-" + Guid.NewGuid().ToString("N"));

        public DatumEditorTests()
        {
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(Coord).Assembly.Location), "GeoPath", "Ellipse.csv"), Path.Combine(dir, "Ellipse.csv"));
        }

        public void Dispose()
        {
            foreach (string f in Directory.GetFiles(dir))
                File.SetAttributes(f, FileAttributes.Normal);
            Directory.Delete(dir, true);
        }

        Editor NewEditor()
        {
            var editor = new Editor { SysPath = dir, GeoPath = dir };
            editor.InitControl();
            return editor;
        }

        static QUADATIADatumPar Made()
        {
            var d = new QUADATIADatumPar { SouceEllips = 0, LocalEllips = 2, ProjModel = 2, ConvertModel = 1, PaneModel = 1, HeightModel = 1, HFixModel = 2 };
            d.PPs.Lo = 117 * Math.PI / 180; d.PPs.EF = 500000; d.PPs.NF = 10;
            d.SPs.DX = -15.5; d.SPs.DY = 150.25; d.SPs.DZ = 90; d.SPs.WX = 1.5 * Math.PI / 648000; d.SPs.K = 2.5;
            d.FPs.DX = 10; d.FPs.DY = -20; d.FPs.T = 10 * Math.PI / 648000; d.FPs.K = 1.000002;
            d.HPs.A = 20; d.HPs.B = 1e-5; d.HPs.C = -2e-5; d.HPs.X0 = 3400000; d.HPs.Y0 = 520000;
            return d;
        }

        [Fact]
        public void DatumMadeInTheEditorIsSavedReopenedAndConverts()
        {
            var editor = NewEditor();
            editor.datumPar = Made();
            Assert.True(editor.ShowDatum());
            Assert.True(editor.SaveDatumAs("Local"));
            Assert.True(File.Exists(Path.Combine(dir, "Local.dam")));

            var again = NewEditor();
            Assert.True(again.LoadDatum("Local"));
            QUADATIADatumPar a = Made(), b = again.datumPar;
            Assert.Equal(new[] { a.LocalEllips, a.ProjModel, a.ConvertModel, a.PaneModel, a.HeightModel, a.HFixModel },
                         new[] { b.LocalEllips, b.ProjModel, b.ConvertModel, b.PaneModel, b.HeightModel, b.HFixModel });
            Assert.Equal(a.PPs.Lo, b.PPs.Lo, 9);
            Assert.Equal(a.SPs.DY, b.SPs.DY, 9);
            Assert.Equal(a.SPs.WX, b.SPs.WX, 12);
            Assert.Equal(a.FPs.T, b.FPs.T, 9);
            Assert.Equal(a.HPs.C, b.HPs.C, 12);

            double x1 = 0, y1 = 0, h1 = 0, x2 = 0, y2 = 0, h2 = 0;
            Coord.BLHtoxyh(a, again.tempPar, 0.54, 2.045, 50, ref x1, ref y1, ref h1);
            Coord.BLHtoxyh(b, again.tempPar, 0.54, 2.045, 50, ref x2, ref y2, ref h2);
            Assert.Equal(new[] { x1, y1, h1 }, new[] { x2, y2, h2 });
        }

        [Fact]
        public void BadNamesAndReadOnlyDatumsTakeTheirOwnPaths()
        {
            var editor = NewEditor();
            using (var boxes = new MessageBoxes())
            {
                Assert.False(editor.SaveDatumAs(""));
                Assert.True(editor.SaveDatumAs("Plain"));
                Assert.False(editor.LoadDatum("missing"));
            }
            // A plane rotation the angle parser cannot read is refused with a message when the
            // plane method changes, and the editor goes on.
            using (var form = new Form())
            using (var boxes = new MessageBoxes())
            {
                form.Controls.Add(editor);
                form.Show();
                var pane = Field<ComboBox>(editor, "cBPane");
                var tabs = Field<TabControl>(editor, "tabCtrlPar");
                tabs.SelectedTab = (TabPage)pane.Parent;
                pane.SelectedIndex = 2;
                var list = Field<ListView>(editor, "listXYGrid");
                string rotation = (string)typeof(Editor).Assembly.GetType("CoordinateConverter.ConverterStrings")
                    .GetMethod("PaneTgoPaneT", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
                list.Items.Cast<ListViewItem>().First(i => i.Text == rotation).Selected = true;
                Field<TextBox>(editor, "textPInput").Text = "N";
                pane.SelectedIndex = 1;
                Assert.Single(boxes.Texts);
                Assert.Equal(1, editor.datumPar.PaneModel);
            }
            File.SetAttributes(Path.Combine(dir, "Plain.dam"), FileAttributes.ReadOnly);
            var again = NewEditor();
            Assert.True(again.LoadDatum("Plain"));
            Assert.False(again.buttonSave.Enabled);
        }

        [Fact]
        public void EllipsoidsAndGridHeadersAreRead()
        {
            QUADATIAEllipse[] e = DatumReader.ReadEllipses(Path.Combine(dir, "Ellipse.csv"));
            Assert.Equal("WGS84", e[0].Name);
            Assert.Equal(298.3, e[2].F);

            using (var w = new BinaryWriter(File.Create(Path.Combine(dir, "geoid.grd"))))
                foreach (double v in new[] { 115.0, 119.0, 29.0, 33.0, 0.25, 0.5 })
                    w.Write(v);
            var d = new QUADATIADatumPar { HGridFile = "geoid.grd" };
            DatumReader.GetHGridHead(dir, ref d);
            Assert.Equal(new[] { 17, 9 }, new[] { d.pHFixGrid.NLO, d.pHFixGrid.NLA });
            Assert.Equal(33.0, d.pHFixGrid.GLAMX);
        }

        static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        static void Paste(object input, TextBox box, string text)
        {
            box.Text = text;
            input.GetType().GetMethod("OnKeyUp", BindingFlags.Instance | BindingFlags.NonPublic)
                 .Invoke(input, new object[] { box, new KeyEventArgs(Keys.Control | Keys.V) });
        }

        [Fact]
        public void AngleAndLatitudeInputsTakeTextBeforeRegistAndPastes()
        {
            var angle = new AngleInput();
            angle.strText = "-110:30:15.5";
            Assert.Equal(-(110 + 30 / 60.0 + 15.5 / 3600), angle.Angle, 9);
            var box = new TextBox();
            angle.Regist(box);
            Paste(angle, box, "45:15:00");
            Assert.Equal(45.25, angle.Angle, 9);
            Assert.Equal(" 045:15:00.000000", box.Text);
            angle.Angle = -30;
            Assert.Equal(-30, angle.Angle);
            angle.Radian = -Math.PI / 6;
            Assert.Equal(-30, angle.Angle, 6);

            var lat = new LatitudeInput();
            lat.strText = "30:15:00.000000S";
            Assert.Equal(-30.25, lat.latAngle, 9);
            var latBox = new TextBox();
            lat.Regist(latBox);
            Paste(lat, latBox, "12:30:00N");
            Assert.Equal(12.5, lat.latAngle, 9);
        }
    }
}
