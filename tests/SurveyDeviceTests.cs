using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using BrabeRo.Param;
using QUADATIA.CommunicationLibrary;
using Xunit;

namespace QUADATIA.Tests
{
    /// <summary>
    /// The total station and the echo sounder, against their stand-ins.
    /// </summary>
    public class SurveyDeviceTests
    {
        const double ArcSecond = Math.PI / 648000;

        [DllImport("libc")] static extern int symlink(string target, string link);

        static double Dms(int degrees, int minutes, int seconds)
        {
            return (degrees + minutes / 60.0 + seconds / 3600.0) * Math.PI / 180;
        }

        [Fact]
        public void TotalStationAnglesAndDistanceComeOutCorrected()
        {
            using (StandIn station = new StandIn("--total-station 1234530 0853000 123.4567"))
            using (MessageBoxes boxes = new MessageBoxes())
            {
                // The driver's ports are named ANGLE_PORT and DIST_PORT; here they lead to the stand-in.
                symlink(station.Address, "ANGLE_PORT");
                symlink(station.ReadLine(), "DIST_PORT");
                try
                {
                    CommLibGlobal.SerialPortType = SerialPortType.OpenNetCF;
                    ProtocolTS ts = new ProtocolTS();
                    ts.Errs = new ErrorsVale(5, 0, 0, 3, 2, 7, 0, 0, 0);
                    TSAngleData angle = null;
                    double lastHorizontal = 0;
                    int ticks = 0;
                    ts.GetAngleData += data =>
                    {
                        lastHorizontal = data.AngleValue.HorAngle;
                        ticks++;
                        if (data.ObsType == TSObsdataType.Valid && angle == null)
                            angle = new TSAngleData { ObsType = data.ObsType, AngleValue = data.AngleValue };
                    };
                    Assert.True(ts.Open());
                    Assert.Equal("TS602", ts.INST);
                    Assert.True(PseudoTerminal.WaitFor(() => angle != null));

                    // Face left (zenith 85.5°): collimation 3" and trunnion 5" move the horizontal
                    // angle at an elevation of 4.5°, the index error 2" is added to the zenith.
                    double elevation = Dms(4, 30, 0);
                    Assert.Equal(Dms(123, 45, 30) + 3 * ArcSecond / Math.Cos(elevation) + 5 * ArcSecond * Math.Tan(elevation), angle.AngleValue.HorAngle, 9);
                    Assert.Equal(Dms(85, 30, 0) + 2 * ArcSecond, angle.AngleValue.VertAngle, 9);
                    Assert.Equal(elevation - 2 * ArcSecond, angle.AngleValue.ComputAngle, 9);

                    // With the axis errors off, C and H leave the horizontal angle alone and the
                    // vertical angle still comes out in the mode asked for.
                    ts.IsUseTSAxisErr = false;
                    ts.VAType = VertAngleMode.Horizontal;
                    int from = ticks;
                    Assert.True(PseudoTerminal.WaitFor(() => ticks > from + 1));
                    angle = null;
                    Assert.True(PseudoTerminal.WaitFor(() => angle != null));
                    Assert.Equal(Dms(123, 45, 30), angle.AngleValue.HorAngle, 9);
                    Assert.Equal(elevation - 2 * ArcSecond, angle.AngleValue.VertAngle, 9);

                    TSDistData distance = new TSDistData();
                    ts.SetDistMode(DistSurveyMode.MediumSeparate);
                    Assert.True(ts.GetSD(distance));
                    Assert.Equal(TSObsdataType.Valid, distance.ObsType);
                    // The instrument constant A (7 mm) is added to the single measurement.
                    Assert.Equal(123.4637, distance.DistValue, 4);
                    // Ticks that bring no new reading keep the corrected angle as it was.
                    station.Pause(true);
                    int before = ticks;
                    Assert.True(PseudoTerminal.WaitFor(() => ticks > before + 2));
                    station.Pause(false);
                    Assert.Equal(angle.AngleValue.HorAngle, lastHorizontal, 12);
                    Assert.True(ts.Close());
                    Assert.Empty(boxes.Texts);
                }
                finally
                {
                    File.Delete("ANGLE_PORT");
                    File.Delete("DIST_PORT");
                }
            }
        }

        [Fact]
        public void TotalStationDemoGivesReadingsAroundItsBase()
        {
            ProtocolTS ts = new ProtocolTS();
            ts.HorAngleDemo = 1.0;
            ts.VerAngleDemo = 1.2;
            TSAngleData angle = null;
            ts.GetAngleData += data => angle = data;
            ts.RunDemo();
            Assert.True(PseudoTerminal.WaitFor(() => angle != null));
            ts.StopDemo();
            Assert.Equal(TSObsdataType.Demo, angle.ObsType);
            Assert.InRange(angle.AngleValue.HorAngle, 1.0, 1.0 + 5 * Math.PI / 180);
            Assert.Equal(Math.PI / 2 - angle.AngleValue.VertAngle, angle.AngleValue.ComputAngle, 12);
            ts.RunDemo();
            TSDistData distance = new TSDistData();
            Assert.True(ts.GetSD(distance));
            ts.StopDemo();
            Assert.Equal(TSObsdataType.Demo, distance.ObsType);
            Assert.InRange(distance.DistValue, 0, 100);
        }

        [Fact]
        public void ZenithAnglesTurnIntoElevationsOnBothFaces()
        {
            Assert.Equal(10, TSErrorAdjust.VToU(Dms(80, 0, 0)) * 180 / Math.PI, 9);
            Assert.Equal(-10, TSErrorAdjust.VToU(Dms(100, 0, 0)) * 180 / Math.PI, 9);
            Assert.Equal(10, TSErrorAdjust.VToU(Dms(280, 0, 0)) * 180 / Math.PI, 9);
        }

        static ICommunication OpenSounder(StandIn sounder)
        {
            CommLibGlobal.SerialPortType = SerialPortType.OpenNetCF;
            ICommunication comm = CommLibGlobal.CreateSerialPortInstance();
            comm.DeviceSetting = sounder.Address + ",115200";
            return comm;
        }

        [Fact]
        public void SounderDepthFramesComeOutOfItsProtocol()
        {
            using (StandIn sounder = new StandIn("--sounder 12.34 12.80"))
            {
                ICommunication comm = OpenSounder(sounder);
                Receive<ProtocolSea, SeaData> link = new Receive<ProtocolSea, SeaData>(comm, new ProtocolSea(comm)) { IsMessageMode = false };
                SeaDepth depth = new SeaDepth();
                link.OnData += (m, raw) => { if (m.SS.GetNew) depth = m.SS.Data; };
                Assert.True(link.Open(null, null, comm.DeviceSetting, GpsCfg.CommType.Serial));
                Assert.True(PseudoTerminal.WaitFor(() => depth.Valid));
                link.Close();
                Assert.Equal("DESO 25", link.DataAnalyzer.SP.Name);
                Assert.Equal(12.34, depth.SS1, 6);
                Assert.Equal(12.80, depth.SS2, 6);
            }
        }

        [Fact]
        public void SounderProtocolsAreSavedOneALineAndReadBack()
        {
            string ini = QUADATIA_IO.CurrentPath + "Protocols.ini";
            string shipped = File.ReadAllText(ini);
            // One depth field only (S2 -1), a two-byte head and a CR LF end.
            SeaProtocol dpt = new SeaProtocol("SDDPT", new byte[] { 0x24, 0x53 }, new byte[] { 0x0D, 0x0A }, new byte[] { 0x2A }, 7, 5, -1, 0, 3, 'V', 0.1);
            SeaProtocol.Protocols.Add(dpt);
            try
            {
                SeaProtocol.SaveIni();
                string[] lines = File.ReadAllLines(ini);
                Assert.Equal(SeaProtocol.Protocols.Count, lines.Length);
                SeaProtocol back;
                Assert.True(SeaProtocol.TryParse(lines[0], out back));
                Assert.Equal("DESO 25", back.Name);
                Assert.True(SeaProtocol.TryParse(lines[lines.Length - 1], out back));
                Assert.Equal(new object[] { "SDDPT", 7, 5, -1, 0, 3, (byte)'V', 0.1, 12 },
                    new object[] { back.Name, back.S1, back.L1, back.S2, back.L2, back.ErrorIndex, back.ErrorCode, back.DeepPar, back.L_ALL });
                Assert.Equal(dpt.Head, back.Head);
                Assert.Equal(dpt.End, back.End);
            }
            finally
            {
                SeaProtocol.Protocols.Remove(dpt);
                File.WriteAllText(ini, shipped);
            }
        }

        [Fact]
        public void TotalStationRepliesOutOfLayoutAreNoReading()
        {
            using (PseudoTerminal pty = new PseudoTerminal())
            {
                CommLibGlobal.SerialPortType = SerialPortType.OpenNetCF;
                ProtocolTSAngle reader = new ProtocolTSAngle(new TSAngleData(), new System.IO.Ports.SerialPort(pty.SlavePath, 115200));
                Assert.True(reader.Comm.Open());
                // A six-digit vertical field puts the slash where the layout has a digit.
                pty.Send("F853000/1234530/\r\n");
                System.Threading.Thread.Sleep(200);
                Assert.False(reader.GetLastAngle());
                pty.Send("F085300000/1234530/\r\n");
                System.Threading.Thread.Sleep(200);
                Assert.True(reader.GetLastAngle());
                Assert.Equal(Dms(123, 45, 30), reader.Msg.AngleValue.HorAngle, 9);
                reader.Comm.Close();

                // The version reply is read out of a distance still buffered and its line end.
                ProtocolTSDistance meter = new ProtocolTSDistance(new TSDistData(), new System.IO.Ports.SerialPort(pty.SlavePath, 115200));
                Assert.True(meter.Comm.Open());
                pty.Send("V1234567/\r\n\x02TS602:S12345/V1.02/Q\x03\r\n");
                Assert.True(meter.GetVersion());
                Assert.Equal("TS602:S12345/V1.02/Q", meter.Version);
                meter.Comm.Close();
            }
        }

        [Fact]
        public void Sounder360SettingsAreWrittenAndReadBack()
        {
            using (StandIn sounder = new StandIn("--sounder 12.34 12.80"))
            {
                SeaProtocol360 control = SeaProtocol.Protocols.OfType<SeaProtocol360>().First();
                control.Comm = OpenSounder(sounder);
                Assert.True(control.Comm.Open());
                control.S360Setting.Gain = 7;
                control.S360Setting.SoundSpeed = 1480;
                Assert.True(control.SetGain());
                Assert.True(control.SetSoundSpeed());
                Assert.True(control.SetVoltage(true));
                control.S360Setting.Reset();
                control.GetSetting();
                control.Comm.Close();
                Assert.Equal(7, control.S360Setting.Gain);
                Assert.Equal(1480, control.S360Setting.SoundSpeed);
                Assert.Equal(5, control.S360Setting.Voltage);
            }
        }
    }
}
