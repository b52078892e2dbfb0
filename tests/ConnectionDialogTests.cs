using System;
using System.IO;
using System.Windows.Forms;
using QUADATIA.CommunicationLibrary;
using Xunit;

namespace QUADATIA.Tests
{
    /// <summary>
    /// The connection dialog (FrmConnectSet) as QuadatiaGpsFactory.CreateByForm opens it, and the
    /// handheld models it and ZCore describe.
    /// </summary>
    public class ConnectionDialogTests : IDisposable
    {
        // Off the handheld the dialog keeps its settings in the working folder under its own name.
        readonly string configFile = StringTable.Get(120);

        public ConnectionDialogTests()
        {
            File.Delete(configFile);
        }

        public void Dispose()
        {
            File.Delete(configFile);
            GpsCfg.CommLib = GpsCfg.CommLibMode.Full;
            Environment.SetEnvironmentVariable("QUADATIA_HANDHELD", null);
        }

        static T Find<T>(Form form, int nameId) where T : Control
        {
            return (T)form.Controls[StringTable.Get(nameId)];
        }

        [Fact]
        public void FirstRunBuildsASerialReceiverOnTheFirstPort()
        {
            CommLibGlobal.SerialPortType = SerialPortType.OpenNetCF;
            FrmConnectSet form = new FrmConnectSet(null, false);
            Assert.Equal(DialogResult.OK, form.DialogResult);
            Assert.Equal(GpsCfg.CommType.Serial, form.NewGps.CommunicationBy);
            Assert.Equal("COM1,19200", form.NewGps.DeviceSetting);
            Assert.True(File.Exists(configFile));
        }

        [Fact]
        public void ChoiceIsSavedAndReadBackOnTheNextOpen()
        {
            GpsCfg.CommLib = GpsCfg.CommLibMode.RTK;
            using (FrmConnectSet form = new FrmConnectSet(null))
            {
                form.Show();
                ComboBox port = Find<ComboBox>(form, 1336);
                ComboBox baud = Find<ComboBox>(form, 1540), receiver = Find<ComboBox>(form, 1704);
                port.SelectedIndex = port.Items.IndexOf("3");
                baud.SelectedIndex = baud.Items.IndexOf("115200");
                // In RTK mode the names and types must line up past Q8H.
                receiver.SelectedIndex = receiver.Items.IndexOf("HD6000");
                Find<Button>(form, 1300).PerformClick();
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal("COM3,115200", form.NewGps.DeviceSetting);
                Assert.Equal(GpsCfg.QUADATIA_Type.HD6000, form.NewGps._gpsTypeName);
            }
            using (FrmConnectSet again = new FrmConnectSet(null))
            {
                Assert.Equal("3", Find<ComboBox>(again, 1336).Text);
                Assert.Equal("115200", Find<ComboBox>(again, 1540).Text);
                Assert.Equal("HD6000", Find<ComboBox>(again, 1704).Text);
            }
        }

        [Fact]
        public void SavedChoiceBuildsTheReceiverWithoutTheDialogUntilTheFileIsGone()
        {
            CommLibGlobal.SerialPortType = SerialPortType.OpenNetCF;
            using (FrmConnectSet form = new FrmConnectSet(null))
            {
                form.Show();
                ComboBox port = Find<ComboBox>(form, 1336), baud = Find<ComboBox>(form, 1540);
                Find<ComboBox>(form, 1564).SelectedIndex = 1;
                port.SelectedIndex = port.Items.IndexOf("7");
                baud.SelectedIndex = baud.Items.IndexOf("115200");
                Find<Button>(form, 1300).PerformClick();
            }
            bool shown = false;
            EventHandler perCreate = (sender, e) =>
            {
                Form dialog = (Form)sender;
                dialog.Shown += delegate { shown = true; dialog.DialogResult = DialogResult.Cancel; };
            };
            QuadatiaGps gps = QuadatiaGpsFactory.CreateByForm(null, perCreate, false);
            Assert.False(shown);
            Assert.Equal(GpsCfg.CommType.GPRS, gps.CommunicationBy);
            Assert.Equal("COM7,115200,,", gps.DeviceSetting);
            File.Delete(configFile);
            Assert.Null(QuadatiaGpsFactory.CreateByForm(null, perCreate, false));
            Assert.True(shown);
        }

        [Fact]
        public void PickedModelShowsItsPictureDescriptionLinksAndHelp()
        {
            using (FrmConnectSet form = new FrmConnectSet(null))
            using (MessageBoxes boxes = new MessageBoxes())
            {
                form.Show();
                Find<ComboBox>(form, 1172).SelectedIndex = 2;
                Psion_7525_1 model = new Psion_7525_1();
                Assert.NotNull(Find<PictureBox>(form, 1202).Image);
                Assert.Equal(model.HpcDescription, Find<TextBox>(form, 1222).Text);
                Assert.Equal(model.ConnectTypes.Count, Find<ComboBox>(form, 1564).Items.Count);
                Assert.Equal("1", Find<ComboBox>(form, 1336).Text);
                Find<ComboBox>(form, 1172).SelectedIndex = 6;
                Find<Button>(form, 1594).PerformClick();
                Find<Button>(form, 1654).PerformClick();
                Application.DoEvents();
                Assert.Equal(2, boxes.Texts.Count);
            }
        }

        [Theory]
        [InlineData("Q8H", ZCore.QType.Q8H, typeof(Q8H))]
        [InlineData("QS6", ZCore.QType.QStar6, typeof(QStar6))]
        [InlineData("Q1B", ZCore.QType.Q1B, typeof(Q1B))]
        [InlineData("QM1E", ZCore.QType.QminiM1E, typeof(QminiM1E))]
        [InlineData("Q5H", ZCore.QType.Q5H, typeof(Q5H))]
        [InlineData("Q6H", ZCore.QType.Q6H, typeof(Q6H))]
        [InlineData("QM3", ZCore.QType.QM3, typeof(Qmini3))]
        [InlineData("", ZCore.QType.Unknow, typeof(General))]
        public void ZCoreReportsTheSetHandheldWithItsDescriptor(string code, ZCore.QType type, Type model)
        {
            Environment.SetEnvironmentVariable("QUADATIA_HANDHELD", code);
            ZCore core = new ZCore();
            Assert.Equal(type, core.QSeriesType);
            Assert.IsType(model, core.Hpctype);
            Assert.NotNull(core.Hpctype.HpcImage);
            Assert.False(string.IsNullOrEmpty(core.Hpctype.HpcDescription));
        }
    }
}
