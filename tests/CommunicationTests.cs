using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using QUADATIA.CommunicationLibrary;
using Xunit;

namespace QUADATIA.Tests
{
    public class CommunicationTests
    {
        // Two positions with satellites, DOP, error statistics, date and velocity; the last
        // sentence has a wrong checksum.
        const string Recorded =
            "$GPZDA,083015.00,14,12,2026,00,00*69\r\n" +
            "$GPGGA,083015.00,2230.0000,N,11415.0000,E,4,12,0.8,20.5,M,-2.5,M,1.0,0001*6D\r\n" +
            "$GPGSA,A,3,01,03,06,11,14,17,19,22,,,,,1.6,0.8,1.4*37\r\n" +
            "$GPGSV,2,1,06,01,45,120,48,03,30,045,44,06,12,300,38,11,60,200,50*7E\r\n" +
            "$GPGSV,2,2,06,14,25,090,41,17,70,010,51*75\r\n" +
            "$GPGST,083015.00,0.5,0.02,0.01,45.0,0.012,0.015,0.030*6B\r\n" +
            "$GPRMC,083016.00,A,2230.0060,N,11415.0120,E,1.94,45.0,141226,,,D*5E\r\n" +
            "$GPVTG,45.0,T,47.0,M,1.94,N,3.60,K,D*2D\r\n" +
            "$GPGGA,083016.00,2230.0060,N,11415.0120,E,5,11,0.9,21.0,M,-2.5,M,1.0,0001*6C\r\n" +
            "$GPGGA,083017.00,4530.0000,S,07015.0000,W,1,05,2.0,99.0,M,0.0,M,,*00\r\n";

        static double Deg(double rad) { return rad * 180 / Math.PI; }

        static Receive<ProtocolGps, GpsData> Link(out ProtocolGps protocol)
        {
            CommLibGlobal.SerialPortType = SerialPortType.OpenNetCF;
            ICommunication comm = CommLibGlobal.CreateSerialPortInstance();
            protocol = new ProtocolNMEA(comm);
            Receive<ProtocolGps, GpsData> link = new Receive<ProtocolGps, GpsData>(comm, protocol);
            link.IsMessageMode = false;
            return link;
        }

        [Fact]
        public void RecordedNmeaThroughThePseudoTerminalReachesOnData()
        {
            using (PseudoTerminal pty = new PseudoTerminal())
            {
                ProtocolGps protocol;
                Receive<ProtocolGps, GpsData> link = Link(out protocol);
                int events = 0;
                link.OnData += (msg, raw) => events++;
                Assert.True(link.Open(null, null, pty.SlavePath + ",9600", GpsCfg.CommType.Serial));
                foreach (string line in Recorded.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    pty.Send(line + "\r\n");
                    Thread.Sleep(30);
                }
                GpsData m = protocol.Msg;
                Assert.True(PseudoTerminal.WaitFor(() => m.Time.Data.Second == 16 && m.Position.Data.PositionType == GpsPositionType.Float));
                Thread.Sleep(200);
                link.Close();

                Assert.True(events >= 9);
                // The second position; the bad-checksum sentence (south, west) changed nothing.
                Assert.Equal(22.5001, Deg(m.Position.Data.Blh84.B), 6);
                Assert.Equal(114.2502, Deg(m.Position.Data.Blh84.L), 6);
                Assert.Equal(18.5, m.Position.Data.Blh84.H, 6);
                Assert.Equal(11, m.Position.Data.TrackNum[0]);
                Assert.Equal(0.015, m.Position.Data.YRms, 6);
                Assert.Equal(6, m.Ephemeris.Data.Count);
                Assert.Equal(51, m.Ephemeris.Data[17].SignalToNoiseL1);
                Assert.Equal(1.6, m.Pdop.Data, 6);
                Assert.Equal(1.4, m.DOP.Data.VDop, 6);
                Assert.Equal(new DateTime(2026, 12, 14, 8, 30, 16), m.Time.Data);
                Assert.Equal(1.0, m.Velocity.Data.dVel, 2);
                Assert.False(link.Comm.IsOpen);
            }
        }

        [Fact]
        public void SendCommandFindsTheReplyOnTheSameLinkAndGivesTheLinkBack()
        {
            using (PseudoTerminal pty = new PseudoTerminal())
            {
                ProtocolGps protocol;
                Receive<ProtocolGps, GpsData> link = Link(out protocol);
                Assert.True(link.Open(null, null, pty.SlavePath + ",9600", GpsCfg.CommType.Serial));
                string sent = null;
                Thread device = new Thread(() =>
                {
                    sent = Encoding.ASCII.GetString(pty.Receive(2000));
                    pty.Send("VERSION 2.1 OK\r\n");
                });
                device.Start();
                int index = -1;
                Assert.True(protocol.SendCommand("VERSION", "ERR", "OK", 3, 1000, ref index));
                device.Join();
                Assert.Equal(1, index);
                Assert.Equal("\r\nVERSION\r\n", sent);
                Assert.Equal(CommTransStatus.RunMode.Data, protocol.CTS.Mode);

                // A link that stays busy reading sends nothing and keeps its mode.
                protocol.CTS.Status = CommTransStatus.RunStatus.Reading;
                Assert.False(protocol.SendCommand("VERSION", "OK", 1, 100, ref index));
                Assert.Equal(CommTransStatus.RunMode.Data, protocol.CTS.Mode);
                protocol.CTS.Status = CommTransStatus.RunStatus.Idle;

                // The byte form gives the index of the reply that matched, not the try number, and
                // finds a short reply where a longer one listed before it no longer fits.
                device = new Thread(() => { pty.Receive(2000); pty.Send(new byte[] { 0x10, 0xB5, 0x62, 0x05 }); });
                device.Start();
                Assert.True(protocol.SendCommand(new byte[] { 0xB5, 0x62, 0x06 }, new byte[] { 0xB5, 0x62, 0x04, 0x00, 0x01 }, new byte[] { 0xB5, 0x62, 0x05 }, 2, 1000, ref index));
                device.Join();
                Assert.Equal(1, index);

                // A closed link fails the command and still leaves the link in data mode.
                link.Close();
                Assert.False(protocol.SendCommand("VERSION", "OK", 3, 100, ref index));
                Assert.Equal(CommTransStatus.RunMode.Data, protocol.CTS.Mode);
            }
        }

        [Fact]
        public void GetConfigReopensTheLastSerialLink()
        {
            using (PseudoTerminal pty = new PseudoTerminal())
            {
                File.WriteAllLines(GPSXml.CFGFILENAME, new[] { GPSXml.CommType_Serial, "19200", pty.SlavePath });
                try
                {
                    ProtocolGps protocol;
                    Receive<ProtocolGps, GpsData> link = Link(out protocol);
                    link.ConnectLastGPS = true;
                    Assert.True(link.Open(null, null, "COM1,9600", GpsCfg.CommType.BlueTooth_IC));
                    Assert.Equal(pty.SlavePath + ",19200", link.DeviceSetting);
                    Assert.Equal(GpsCfg.CommType.Serial, link.CommunicationBy);
                    link.Close();
                }
                finally
                {
                    File.Delete(GPSXml.CFGFILENAME);
                }
            }
        }

        [Fact]
        public void CommPortAndBaudrateKeepTheCommaSetting()
        {
            ProtocolGps protocol;
            Receive<ProtocolGps, GpsData> link = Link(out protocol);
            link.DeviceSetting = "COM3,9600";
            link.CommPort = 5;
            Assert.Equal("COM5,9600", link.DeviceSetting);
            Assert.Equal(5, link.CommPort);
            link.Baudrate = 115200;
            Assert.Equal("COM5,115200", link.DeviceSetting);
        }

        [Fact]
        public void ReopenedLinkDeliversEachArrivalOnce()
        {
            using (PseudoTerminal pty = new PseudoTerminal())
            {
                ProtocolGps protocol;
                Receive<ProtocolGps, GpsData> link = Link(out protocol);
                string setting = pty.SlavePath + ",9600";
                Assert.True(link.Open(null, null, setting, GpsCfg.CommType.Serial));
                link.Close();
                Assert.True(link.Open(null, null, setting, GpsCfg.CommType.Serial));
                int events = 0;
                link.OnData += (msg, raw) => events++;
                pty.Send("$GPZDA,083015.00,14,12,2026,00,00*69\r\n");
                Assert.True(PseudoTerminal.WaitFor(() => events > 0));
                Thread.Sleep(300);
                link.Close();
                Assert.Equal(1, events);
            }
        }

        [Fact]
        public void OpenNetCFLinkReadsWithinCountAndWritesTextOnce()
        {
            // A port that failed to open is made again with the constructor's settings, so a
            // retried open still raises data events.
            CommLibGlobal.SerialPortType = SerialPortType.OpenNetCF;
            ICommunication failed = CommLibGlobal.CreateSerialPortInstance();
            failed.DeviceSetting = "/dev/no-such-port,9600";
            Assert.False(failed.Open());
            var port = (OpenNETCF14.IO.Serial.Port)failed.GetType().GetField("port", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(failed);
            Assert.Equal(new object[] { true, 1, 2048 }, new object[] { port.RTSEnable, port.RThreshold, port.InputLen });

            using (PseudoTerminal pty = new PseudoTerminal())
            {
                OpenNETCFLink(pty, comm =>
                {
                    pty.Send("ABCDE");
                    Assert.True(PseudoTerminal.WaitFor(() => comm.BytesToRead == 5));
                    byte[] buffer = new byte[6];
                    Assert.Equal(3, comm.Read(buffer, 2, 3));
                    Assert.Equal(new byte[] { 0, 0, (byte)'A', (byte)'B', (byte)'C', 0 }, buffer);
                    Assert.Equal("DE", comm.ReadExisting());
                    comm.Write("AT");
                    Assert.Equal("AT", Encoding.ASCII.GetString(pty.Receive(1000)));
                    comm.WriteLine("AT");
                    Assert.Equal("AT\r\n", Encoding.ASCII.GetString(pty.Receive(1000)));
                });
            }
        }

        static void OpenNETCFLink(PseudoTerminal pty, Action<ICommunication> body)
        {
            CommLibGlobal.SerialPortType = SerialPortType.OpenNetCF;
            ICommunication comm = CommLibGlobal.CreateSerialPortInstance();
            comm.NewLine = "\r\n";
            comm.DeviceSetting = pty.SlavePath + ",9600";
            Assert.True(comm.Open());
            try { body(comm); }
            finally { comm.Close(); }
        }

        [Fact]
        public void ISuiteKeepsEastLongitudesPositive()
        {
            CommLibGlobal.SerialPortType = SerialPortType.OpenNetCF;
            ProtocolISuite protocol = new ProtocolISuite(CommLibGlobal.CreateSerialPortInstance());
            List<byte> buffer = new List<byte>(Encoding.ASCII.GetBytes(
                "$GPGGA,083015.00,2230.0000,N,11415.0000,E,4,12,0.8,20.5,M,-2.5,M,1.0,0001*6D\r\n"));
            protocol.SearchOne(buffer);
            protocol.Analyze();
            Assert.Equal(114.25, Deg(protocol.Msg.Position.Data.Blh84.L), 6);
            Assert.Equal(GpsPositionType.Fix, protocol.Msg.Position.Data.PositionType);
            Assert.Empty(buffer);
        }
    }
}
