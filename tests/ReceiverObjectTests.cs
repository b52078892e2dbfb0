using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using QUADATIA.CommunicationLibrary;
using Xunit;

namespace QUADATIA.Tests
{
    public class ReceiverObjectTests
    {
        static QuadatiaGps Make(GpsCfg.QUADATIA_Type type)
        {
            CommLibGlobal.SerialPortType = SerialPortType.OpenNetCF;
            return QuadatiaGpsFactory.FromGpsType(type, GpsCfg.CommType.Serial);
        }

        [Fact]
        public void FactoryGivesEachModelItsBoardParserAndLink()
        {
            Assert.IsType<ProtocolNovatel>(Make(GpsCfg.QUADATIA_Type.V8).DataAnalyzer);
            Assert.IsType<ProtocolTrimble>(Make(GpsCfg.QUADATIA_Type.QRTK_Q9H).DataAnalyzer);
            Assert.IsType<ProtocolCMC>(Make(GpsCfg.QUADATIA_Type.HD8500).DataAnalyzer);
            Assert.IsType<ProtocolUblox>(Make(GpsCfg.QUADATIA_Type.iHand18B).DataAnalyzer);
            Assert.IsType<ProtocolSiRF>(Make(GpsCfg.QUADATIA_Type.Qmini).DataAnalyzer);
            QuadatiaGps unicore = QuadatiaGpsFactory.CreateQuadatiaGps(GpsCfg.QUADATIA_Type.V8, GpsCfg.CommType.Serial, GpsCfg.OEM_Type.UniCore);
            Assert.IsType<ProtocolUniCore>(unicore.DataAnalyzer);
            // The link type is kept under both of its names, so the check takes the serial path.
            Assert.Equal(GpsCfg.CommType.Serial, unicore._commType);
            Assert.IsType<QUADATIA.CommunicationLibrary.SerialPorts.OpenNetCFSerialPort>(unicore.Comm);
        }

        [Fact]
        public void ReceiverTypeIsSavedAndRestored()
        {
            using (MessageBoxes boxes = new MessageBoxes())
            {
                string saved = Make(GpsCfg.QUADATIA_Type.iHand18B).ToString();
                QuadatiaGps restored = Make(GpsCfg.QUADATIA_Type.V8);
                Assert.True(restored.TryParse(saved));
                Assert.Equal(GpsCfg.QUADATIA_Type.iHand18B, restored._gpsTypeName);
                Assert.IsType<ProtocolUblox>(restored.DataAnalyzer);
                Assert.Empty(boxes.Texts);
            }
        }

        [Fact]
        public void DemoStreamsMovingPositionsAndSatellitesUntilStopped()
        {
            QuadatiaGps gps = Make(GpsCfg.QUADATIA_Type.V8);
            int events = 0;
            double first = double.NaN, last = double.NaN;
            gps.OnData += (m, raw) =>
            {
                events++;
                last = m.Position.Data.Blh84.B;
                if (double.IsNaN(first))
                    first = last;
            };
            Assert.True(gps.RunDemo(null, 0.39, 1.99, 20));
            Assert.True(gps.IsDemo);
            Assert.True(PseudoTerminal.WaitFor(() => events >= 3, 5000));
            GpsData msg = gps.DataAnalyzer.Msg;
            Assert.Equal(17, msg.Ephemeris.Data.Count);
            Assert.True(msg.Pdop.Data > 0);
            Assert.Equal(GpsPositionType.Fix, msg.Position.Data.PositionType);
            gps.StopDemo();
            int stopped = events;
            Thread.Sleep(1500);
            Assert.Equal(stopped, events);
            Assert.Empty(msg.Ephemeris.Data);
            Assert.True(last > first);
        }

        [Fact]
        public void BaseRoverResetAndAnalyzerChangeAgainstTheStandIn()
        {
            using (StandIn receiver = new StandIn("22.5 114.25 20"))
            {
                QuadatiaGps gps = receiver.OpenReceiver();
                Assert.True(gps.QuadatiaCmd.GetSetting() && gps.QuadatiaCmd.GetSupportCmdList());
                string error = string.Empty;
                Assert.True(gps.SetBase(new BaseProperty(), new QuadatiaBaseProperty(), ref error));
                Assert.True(gps.SetRover(new RoverProperty(), new QuadatiaRoverProperty()));
                gps.Reset();
                gps.ResetRTK();
                ProtocolTrimble trimble = new ProtocolTrimble(gps.Comm);
                gps.ChangeAnalyzer(trimble);
                Assert.Same(trimble, gps.DataAnalyzer);
                Assert.Same(gps.CTS, trimble.CTS);
                Assert.True(gps.Close());
                Assert.False(gps.IsConnected);
            }
        }

        [Fact]
        public void CheckWizardStopsAtTheEndDayOfAnUnregisteredReceiver()
        {
            using (StandIn receiver = new StandIn("22.5 114.25 20"))
            {
                QuadatiaGps gps = receiver.OpenReceiver();
                ProtocolQuadatiaGps.SupportQuadatiaCommand = false;
                DateTime endDay = DateTime.MaxValue;
                string id = null;
                System.Windows.Forms.Timer cancel = new System.Windows.Forms.Timer { Interval = 4000 };
                cancel.Tick += (s, e) =>
                {
                    cancel.Stop();
                    endDay = gps.QuadatiaCmd.Setting.RegistedDate;
                    id = gps.QuadatiaCmd.Setting.Id;
                    Form wizard = Application.OpenForms.Cast<Form>().Single(f => f is frmTestQuadatiaGPS);
                    typeof(frmTestQuadatiaGPS).GetField("m_Running", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(wizard, false);
                };
                cancel.Start();
                Assert.False(gps.TestQUADATIAGps(null, true));
                Assert.Equal("QR12345", id);
                Assert.Equal(2000, endDay.Year);
                Assert.False(gps.IsConnected);
            }
        }
    }
}
