using System;
using System.Linq;
using QUADATIA.CommunicationLibrary;
using Xunit;
using static QUADATIA.Tests.ReceiverFrames;

namespace QUADATIA.Tests
{
    /// <summary>Binary and NMEA receiver protocols: frames in through the link, values out.</summary>
    public class ReceiverProtocolTests
    {
        static byte[] Bestpos(int posType, double lat, double lon, double hgt)
        {
            return Body(72, 0, 0, 4, posType, 8, lat, 16, lon, 24, hgt, 32, -2.5f, 40, 0.01f, 44, 0.02f, 48, 0.03f,
                52, "0007", 56, 1f, 64, (byte)14, 65, (byte)12, 66, (byte)12, 71, (byte)0x33);
        }

        static DateTime GpsTime(int week, double seconds)
        {
            return new DateTime(1980, 1, 6).AddDays(week * 7).AddSeconds(seconds - 18);
        }

        [Fact]
        public void NovAtelLogsGivePositionSatellitesDopAndBase()
        {
            byte[] corrupt = Corrupt(NovAtel(42, 2400, 100000000, Bestpos(50, 45.0, 10.0, 5.0)), 40);
            ProtocolNovatel p = Feed(c => new ProtocolNovatel(c),
                NovAtel(42, 2400, 100000000, Bestpos(50, 22.5, 114.25, 20.0)),
                NovAtel(48, 2400, 100000000, Body(92, 0, 1, 4, 1, 8, 2, 12, (ushort)5, 20, 45.0, 28, 120.0, 52, (ushort)12, 60, 30.0, 68, 200.0)),
                NovAtel(83, 2400, 100000000, Body(136, 16, (ushort)5, 36, 45f, 56, (ushort)5, 76, 40f, 96, (ushort)12, 116, 44f)),
                // Channel status: an empty channel, then PRN 5 on signal 9 with L2 SNR 45.
                NovAtel(140, 2400, 100000000, Body(52, 28, 9 << 21, 45, (byte)5, 46, 25 << 21)),
                // A visibility log without almanac (flags 0) is passed over; the logs after it count.
                NovAtel(48, 2400, 100000500, Body(52, 12, (ushort)7, 20, 30.0)),
                NovAtel(174, 2400, 100001000, Body(28, 4, 1.5f, 8, 0.9f)),
                NovAtel(175, 2400, 100001000, Body(44, 0, 1, 4, -2418093.0, 12, 5386201.0, 20, 2426476.0, 32, 4, 36, "ABCDE")),
                corrupt,
                NovAtel(42, 2400, 100002000, Bestpos(17, 22.5001, 114.2501, 21.0)));
            GpsData m = p.Msg;
            Assert.Equal(22.5001, Deg(m.Position.Data.Blh84.B), 9);
            Assert.Equal(114.2501, Deg(m.Position.Data.Blh84.L), 9);
            Assert.Equal(18.5, m.Position.Data.Blh84.H, 6);
            Assert.Equal(GpsPositionType.RTD, m.Position.Data.PositionType);
            Assert.Equal(14, m.Position.Data.TrackNum[0]);
            Assert.Equal(GpsTime(2400, 100002), m.Time.Data);
            Assert.Equal(1.5, m.Pdop.Data, 6);
            // PRN 12, the last channel, is tracked on L1 only.
            Assert.Equal(new[] { 5, 12 }, m.Ephemeris.Data.Keys.ToArray());
            Assert.Equal(new[] { 45, 45, 44, 0 }, new[] { m.Ephemeris.Data[5].SignalToNoiseL1, m.Ephemeris.Data[5].SignalToNoiseL2, m.Ephemeris.Data[12].SignalToNoiseL1, m.Ephemeris.Data[12].SignalToNoiseL2 });
            Assert.Equal(45, m.Ephemeris.Data[5].Elevation);
            Assert.Equal(5386201.0, m.BasePos.Data.posXYZ.Y);
            Assert.Equal(RefType.RTCM30, m.BasePos.Data.BaseType);
        }

        [Fact]
        public void UniCoreLogsGivePositionAndBaseStation()
        {
            ProtocolUniCore p = Feed(c => new ProtocolUniCore(c),
                NovAtel(42, 2400, 100000000, Bestpos(50, 22.5, 114.25, 20.0)),
                Corrupt(NovAtel(42, 2400, 100000000, Bestpos(16, 45.0, 10.0, 5.0)), 50),
                NovAtel(48, 2400, 100001000, Body(132, 0, 1, 4, 1, 8, 3, 12, (ushort)3, 20, 45.0, 28, 120.0, 52, (ushort)17, 60, 30.0, 68, 200.0, 92, (ushort)40, 100, 20.0)),
                NovAtel(83, 2400, 100001000, Body(180, 0, 4, 4, (ushort)3, 36, 47f, 48, (ushort)3, 80, 40.5f, 92, (ushort)17, 124, 39f, 136, (ushort)40, 168, 36f)),
                // A visibility log with its header words not 1 is passed over; the base after it counts.
                NovAtel(48, 2400, 100001500, Body(52, 12, (ushort)7, 20, 30.0)),
                NovAtel(175, 2400, 100001000, Body(44, 0, 1, 4, -2418093.0, 12, 5386201.0, 20, 2426476.0, 32, 1, 36, "ABCDE")),
                NovAtel(42, 2400, 100002000, Bestpos(34, 22.5002, 114.2502, 21.0)));
            GpsData m = p.Msg;
            Assert.Equal(22.5002, Deg(m.Position.Data.Blh84.B), 9);
            Assert.Equal(GpsPositionType.Float, m.Position.Data.PositionType);
            Assert.Equal(GpsTime(2400, 100002), m.Time.Data);
            Assert.True(m.BasePos.Data.valid);
            Assert.Equal(RefType.RTCM23, m.BasePos.Data.BaseType);
            Assert.Equal("ABCDE", new string(m.BasePos.Data.ID));
            // PRN 3 has an L2 record after its L1 one; PRN 17, the next, has none.
            Assert.Equal(40, m.Ephemeris.Data[3].SignalToNoiseL2);
            Assert.Equal(39, m.Ephemeris.Data[17].SignalToNoiseL1);
            Assert.Equal(0, m.Ephemeris.Data[17].SignalToNoiseL2);
            // GLONASS slot 40 is listed and tracked as standard PRN 67.
            Assert.Equal(36, m.Ephemeris.Data[67].SignalToNoiseL1);
        }

        [Fact]
        public void SeptentrioGivesGgaPositionsSbfSignalsAndBase()
        {
            // Three satellites: PRN 5 with L2, PRN 12 without, PRN 29 with L2 ending the block.
            byte[] meas = Sbf(4096, 100000000, 2400, Body(74, 0, (byte)3, 1, (byte)20, 2, (byte)4,
                7, (byte)0, 8, (byte)5, 21, (byte)180, 25, (byte)1, 26, (byte)3, 28, (byte)160,
                31, (byte)0, 32, (byte)12, 45, (byte)176, 49, (byte)0,
                51, (byte)0, 52, (byte)29, 65, (byte)172, 69, (byte)1, 70, (byte)3, 72, (byte)140));
            ProtocolSeptentrio p = Feed(c => new ProtocolSeptentrio(c),
                Nmea("GPGGA,083015.00,2230.0000,N,11415.0000,E,1,12,0.8,20.5,M,-2.5,M,,"),
                Nmea("GPGSV,1,1,03,05,45,120,44,12,30,200,40,29,60,80,42"),
                meas,
                Sbf(4097, 100000000, 2400, Body(32, 0, (ushort)'7', 2, (byte)0, 3, (byte)8, 6, -2418093.0, 14, 5386201.0, 22, 2426476.0)),
                Corrupt(Sbf(4097, 100000000, 2400, Body(32, 6, 1.0)), 20),
                meas,
                Nmea("GPGGA,083016.00,2230.0060,S,11415.0120,W,4,11,0.9,21.0,M,-2.5,M,1.0,0001"));
            GpsData m = p.Msg;
            Assert.Equal(-22.5001, Deg(m.Position.Data.Blh84.B), 6);
            Assert.Equal(-114.2502, Deg(m.Position.Data.Blh84.L), 6);
            Assert.Equal(GpsPositionType.Float, m.Position.Data.PositionType);
            Assert.Equal("0001", m.Position.Data.ReferenceStationID);
            Assert.Equal(50, m.Ephemeris.Data[5].SignalToNoiseL2);
            Assert.Equal(0, m.Ephemeris.Data[12].SignalToNoiseL2);
            Assert.Equal(45, m.Ephemeris.Data[29].SignalToNoiseL2);
            Assert.Equal(5386201.0, m.BasePos.Data.posXYZ.Y);
            Assert.Equal(RefType.RTCM30, m.BasePos.Data.BaseType);
            Assert.Equal(new[] { 5, 12, 29 }, ((SeptentrioData)m).MeasEpochs.Data.Select(e => e.Prn).ToArray());
        }

        [Fact]
        public void CsiGivesPositionsBeaconStatusAndRollsOverMidnight()
        {
            PCSIData beacon = null;
            ProtocolCSI p = Feed(c =>
                {
                    ProtocolCSI csi = new ProtocolCSI(c);
                    csi.GetPCSIInfo += d => beacon = d;
                    return csi;
                },
                Nmea("GPZDA,235950.00,31,12,2026,00,00"),
                Nmea("GPGGA,235950.00,2230.0000,N,11415.0000,E,2,09,1.1,20.5,M,-2.5,M,3.0,0001"),
                Nmea("PCSI,CHNLA,1,2,307.0,MSK,200,10.2,55.5,18.0,99.0,95.0,0123"),
                Nmea("GPGGA,235959.99995,2230.0060,N,11415.0120,E,2,09,1.1,21.0,M,-2.5,M,3.0,0001"));
            GpsData m = p.Msg;
            Assert.Equal(22.5001, Deg(m.Position.Data.Blh84.B), 6);
            Assert.Equal(114.2502, Deg(m.Position.Data.Blh84.L), 6);
            Assert.Equal(18.5, m.Position.Data.Blh84.H, 6);
            Assert.Equal(new DateTime(2027, 1, 1), m.Time.Data);
            Assert.NotNull(beacon);
            Assert.Equal(0, beacon.Channel);
            Assert.Equal(307.0f, beacon.Frequency);
            Assert.Equal(200, beacon.MSKRate);
            Assert.Equal(18.0f, beacon.SignalNoiseRatio);
            Assert.Equal("0123", beacon.StationID);
        }
    
        static double Rad(double deg) { return deg * Math.PI / 180; }

        [Fact]
        public void TrimbleGsofReportsGivePositionDopSigmaAndSatellites()
        {
            byte[] sats = Record(34, new byte[] { 2 },
                new byte[] { 5, 0, 0, 0, 45 }, BE((ushort)120), new byte[] { 180, 160, 0 },
                new byte[] { 12, 0, 0, 0, 30 }, BE((ushort)200), new byte[] { 176, 0, 0 });
            byte[] first = Gsof(
                Record(1, BE(100000000), BE((ushort)2400), new byte[] { 12, 0x03, 0x07, 0 }),
                Record(2, BE(Rad(22.5)), BE(Rad(114.25)), BE(18.0)),
                Record(9, BE(1.5f), BE(0.9f), BE(1.2f), BE(0.8f)),
                Record(12, BE(0.01f), BE(0.012f), BE(0.015f), BE(0f), BE(0.03f), BE(0.02f), BE(0.01f), BE(45f), BE(1f), BE((short)10)),
                sats);
            byte[] corrupt = Gsof(Record(9, BE(9.9f), BE(9.9f), BE(9.9f), BE(9.9f)));
            corrupt = Corrupt(corrupt, corrupt.Length - 2);
            byte[] second = Gsof(
                Record(1, BE(100001000), BE((ushort)2400), new byte[] { 11, 0x03, 0x01, 0 }),
                Record(2, BE(Rad(22.5001)), BE(Rad(114.2501)), BE(18.5)));
            ProtocolTrimble p = Feed(c => new ProtocolTrimble(c), first, corrupt, second);
            GpsData m = p.Msg;
            Assert.Equal(22.5001, Deg(m.Position.Data.Blh84.B), 9);
            Assert.Equal(18.5, m.Position.Data.Blh84.H, 9);
            Assert.Equal(GpsPositionType.RTD, m.Position.Data.PositionType);
            Assert.Equal(GpsTime(2400, 100001), m.Time.Data);
            Assert.Equal(1.5, m.Pdop.Data, 6);
            Assert.Equal(0.015, m.Position.Data.XRms, 6);
            Assert.Equal(40, m.Ephemeris.Data[5].SignalToNoiseL2);
            Assert.Equal(120, m.Ephemeris.Data[5].Azimuth);
            Assert.Equal(2, m.Ephemeris.Data.Count);
            // A multi-system page: its records start two bytes later, strengths after the azimuth.
            ProtocolTrimble multi = Feed(c => new ProtocolTrimble(c), Gsof(Record(48, new byte[] { 1, 0x11, 1 },
                new byte[] { 7, 0, 0, 0, 50 }, BE((ushort)300), new byte[] { 172, 152, 0 })));
            Assert.Equal(new[] { 300, 43, 38 }, new[] { multi.Msg.Ephemeris.Data[7].Azimuth, multi.Msg.Ephemeris.Data[7].SignalToNoiseL1, multi.Msg.Ephemeris.Data[7].SignalToNoiseL2 });

            // From NMEA: the fix quality is read from its digits (GGA 1 single, GGK 3 RTK fixed).
            ProtocolTrimble nmea = Feed(c => new ProtocolTrimble(c) { FromNmea = true },
                Nmea("GPGGA,083015.00,2230.0000,N,11415.0000,E,1,12,0.8,20.5,M,-2.5,M,,"),
                Nmea("PTNL,GGK,083016.00,121426,2230.0060,N,11415.0120,E,3,11,1.2,EHT18.500,M"));
            Assert.Equal(GpsPositionType.Fix, nmea.Msg.Position.Data.PositionType);
        }

        [Fact]
        public void SirfNavigationAndTrackerMessagesGivePositionVelocityAndSatellites()
        {
            Func<int, byte, byte[]> nav = (lat, navType) =>
            {
                byte[] payload = new byte[91];
                payload[0] = 41;
                payload[4] = navType;
                Array.Copy(BE((ushort)2026), 0, payload, 11, 2);
                payload[13] = 12; payload[14] = 14; payload[15] = 8; payload[16] = 30;
                Array.Copy(BE((ushort)15000), 0, payload, 17, 2);
                payload[21] = 0x08; payload[22] = 0x10;
                Array.Copy(BE(lat), 0, payload, 23, 4);
                Array.Copy(BE(1142500000), 0, payload, 27, 4);
                Array.Copy(BE(1850), 0, payload, 31, 4);
                Array.Copy(BE((ushort)150), 0, payload, 40, 2);
                Array.Copy(BE((ushort)4500), 0, payload, 42, 2);
                payload[88] = 9; payload[89] = 6;
                return Sirf(payload);
            };
            byte[] tracker = new byte[188];
            tracker[0] = 4; tracker[7] = 12;
            tracker[8] = 5; tracker[9] = 80; tracker[10] = 90; tracker[13] = 42;
            tracker[23] = 12; tracker[24] = 100; tracker[25] = 60; tracker[28] = 38;
            tracker[38] = 7; tracker[41] = 35;
            byte[] corrupt = nav(450000000, 4);
            corrupt[corrupt.Length - 1] = 0xB4;
            ProtocolSiRF p = Feed(c => new ProtocolSiRF(c), nav(225000000, 4), corrupt, Sirf(tracker), nav(225001000, 0x84));
            GpsData m = p.Msg;
            Assert.Equal(22.5001, Deg(m.Position.Data.Blh84.B), 9);
            Assert.Equal(18.5, m.Position.Data.Blh84.H, 9);
            Assert.Equal(GpsPositionType.RTD, m.Position.Data.PositionType);
            Assert.Equal(new DateTime(2026, 12, 14, 8, 30, 15), m.Time.Data);
            Assert.Equal(1.5, m.Velocity.Data.dVel, 6);
            Assert.Equal(1.2, m.Pdop.Data, 9);
            Assert.Equal(1.2, m.DOP.Data.HDop, 9);
            Assert.Equal(new[] { 5, 12 }, m.Ephemeris.Data.Keys.OrderBy(k => k).ToArray());
            Assert.Equal(120, m.Ephemeris.Data[5].Azimuth);
            Assert.Equal(45, m.Ephemeris.Data[5].Elevation);
        }

        [Fact]
        public void CmcPositionAndSatelliteMessagesAreDecodedAndConsumed()
        {
            Func<double, byte[]> position = b => Cmc(0x14, Body(34, 0, (byte)8, 1, (byte)30, 2, 15.0, 10, (byte)14, 11, (byte)12,
                12, (ushort)2026, 14, Rad(b), 22, Rad(114.25), 30, 18.5f));
            byte[] corrupt = Corrupt(position(45.0), 20);
            byte[] satellites = Cmc(0x21, Body(11, 0, (byte)2, 1, (byte)5, 2, (byte)45, 3, (ushort)120, 5, (byte)45,
                6, (byte)12, 7, (byte)30, 8, (ushort)200, 10, (byte)44));
            ProtocolCMC p = Feed(c => new ProtocolCMC(c), position(22.5), corrupt, satellites, position(22.5001));
            GpsData m = p.Msg;
            Assert.Equal(22.5001, Deg(m.Position.Data.Blh84.B), 9);
            Assert.Equal(18.5, m.Position.Data.Blh84.H, 6);
            Assert.Equal(new DateTime(2026, 12, 14, 8, 30, 15), m.Time.Data);
            Assert.Equal(120, m.Ephemeris.Data[5].Azimuth);
            Assert.Equal(44, m.Ephemeris.Data[12].SignalToNoiseL1);

            // Before the first fix the position frame's date is zero: it gives no time, and the
            // satellites are still read.
            ProtocolCMC early = Feed(c => new ProtocolCMC(c), Cmc(0x14, Body(34)), satellites);
            Assert.Equal(new[] { 5, 12 }, early.Msg.Ephemeris.Data.Keys.OrderBy(k => k).ToArray());
        }

        [Fact]
        public void TrimbleSirfISuiteAndNovAtelCommandsGoOutInTheirFormats()
        {
            using (PseudoTerminal pty = new PseudoTerminal())
            {
                CommLibGlobal.SerialPortType = SerialPortType.OpenNetCF;
                ICommunication comm = CommLibGlobal.CreateSerialPortInstance();
                comm.NewLine = "\r\n";
                comm.DeviceSetting = pty.SlavePath + ",9600";
                Assert.True(comm.Open());
                new ProtocolTrimble(comm).SetEcutoff(15);
                // DCOL packet 64h (application file): paging header, then the general controls
                // record (type 1, 8 bytes: mask 15, 1 Hz, PDOP 7, low-latency RTK).
                byte[] data = { 0, 0, 0, 3, 0, 1, 0, 1, 8, 15, 0, 7, 0, 0, 1, 0, 0 };
                int sum = 0x64 + data.Length + data.Sum(b => b);
                Assert.Equal(Concat(new byte[] { 2, 0, 0x64, (byte)data.Length }, data, new[] { (byte)sum, (byte)3 }), pty.Receive(1000));
                // A longer application file is paged: 241 file bytes after the first page's four
                // header bytes, then 245 a page, so 487 bytes take three pages and come out whole.
                byte[] file = Enumerable.Range(0, 487).Select(i => (byte)(i % 251)).ToArray();
                byte pages = Trimble.GetApplicationFilePageCount(file);
                Assert.Equal(3, pages);
                Assert.Equal(file, Enumerable.Range(0, pages).SelectMany(n => Trimble.GetApplicationFilePagedBytes(file, (byte)n).Skip(n == 0 ? 7 : 3)));

                new ProtocolSiRF(comm) { FromNmea = true }.LogPdop(LogType.once, 2);
                string sent = System.Text.Encoding.ASCII.GetString(pty.Receive(1000));
                int check = "PASHQ,GSA,W,2,2".Aggregate(0, (x, ch) => x ^ ch);
                Assert.EndsWith("$PASHQ,GSA,W,2,2*" + check.ToString("x2") + "\r\n", sent);
                // A one-shot position asks for GGA (id 0) and VTG (id 5).
                new ProtocolSiRF(comm) { FromNmea = true }.LogPos(LogType.once, 1);
                sent = System.Text.Encoding.ASCII.GetString(pty.Receive(1000));
                check = "PASHQ,VTG,W,5,1".Aggregate(0, (x, ch) => x ^ ch);
                Assert.EndsWith("$PASHQ,VTG,W,5,1*" + check.ToString("x2") + "\r\n", sent);

                // NovAtel: an offered correction format goes out by its name, and a remote base
                // gets its height above the geoid.
                ProtocolNovatel novatel = new ProtocolNovatel(comm);
                novatel.SetRefType(RefType.sCMRx);
                Assert.EndsWith("interfacemode com1 cmr cmr off\r\n", System.Text.Encoding.ASCII.GetString(pty.Receive(1000)));
                BaseProperty station = new BaseProperty { RefType_Out = RefType.RTCM30, BaseType = BaseType.RTK, UndulationHeight = -2.5 };
                station.BLH84.B = 22.5 * Math.PI / 180;
                station.BLH84.L = 114.25 * Math.PI / 180;
                station.BLH84.H = 17.5;
                novatel.SetRemoteBase(station);
                Assert.Contains("fix position 22.5 114.25 20\r\n", System.Text.Encoding.ASCII.GetString(pty.Receive(1000)));

                new ProtocolISuite(comm).LogPdop(LogType.interval, 1);
                sent = System.Text.Encoding.ASCII.GetString(pty.Receive(1000));
                comm.Close();
                Assert.Equal("\r\nset com1 output gsof on > set output field GPGSA ON\r\n", sent);
            }
        }
}
}
