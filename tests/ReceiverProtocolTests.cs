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
            Assert.Equal(new[] { 5 }, m.Ephemeris.Data.Keys.ToArray());
            Assert.Equal(40, m.Ephemeris.Data[5].SignalToNoiseL2);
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
                NovAtel(175, 2400, 100001000, Body(44, 0, 1, 4, -2418093.0, 12, 5386201.0, 20, 2426476.0, 32, 1, 36, "ABCDE")),
                NovAtel(42, 2400, 100002000, Bestpos(34, 22.5002, 114.2502, 21.0)));
            GpsData m = p.Msg;
            Assert.Equal(22.5002, Deg(m.Position.Data.Blh84.B), 9);
            Assert.Equal(GpsPositionType.Float, m.Position.Data.PositionType);
            Assert.Equal(GpsTime(2400, 100002), m.Time.Data);
            Assert.True(m.BasePos.Data.valid);
            Assert.Equal(RefType.RTCM23, m.BasePos.Data.BaseType);
            Assert.Equal("ABCDE", new string(m.BasePos.Data.ID));
        }

        [Fact]
        public void SeptentrioGivesGgaPositionsSbfSignalsAndBase()
        {
            byte[] meas = Sbf(4096, 100000000, 2400, Body(32, 0, (byte)1, 1, (byte)20, 2, (byte)4,
                7, (byte)0, 8, (byte)5, 21, (byte)180, 25, (byte)1, 26, (byte)3, 28, (byte)160));
            ProtocolSeptentrio p = Feed(c => new ProtocolSeptentrio(c),
                Nmea("GPGGA,083015.00,2230.0000,N,11415.0000,E,1,12,0.8,20.5,M,-2.5,M,,"),
                Nmea("GPGSV,1,1,01,05,45,120,44"),
                meas,
                Sbf(4097, 100000000, 2400, Body(32, 0, (ushort)'7', 2, (byte)0, 3, (byte)8, 6, -2418093.0, 14, 5386201.0, 22, 2426476.0)),
                Corrupt(Sbf(4097, 100000000, 2400, Body(32, 6, 1.0)), 20),
                meas,
                Nmea("GPGGA,083016.00,2230.0060,S,11415.0120,W,4,11,0.9,21.0,M,-2.5,M,1.0,0001"));
            GpsData m = p.Msg;
            Assert.Equal(-22.5001, Deg(m.Position.Data.Blh84.B), 6);
            Assert.Equal(-114.2502, Deg(m.Position.Data.Blh84.L), 6);
            Assert.Equal(GpsPositionType.Float, m.Position.Data.PositionType);
            Assert.Equal(50, m.Ephemeris.Data[5].SignalToNoiseL2);
            Assert.Equal(5386201.0, m.BasePos.Data.posXYZ.Y);
            Assert.Equal(RefType.RTCM30, m.BasePos.Data.BaseType);
            Assert.Single(((SeptentrioData)m).MeasEpochs.Data);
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
        }
    }
}
