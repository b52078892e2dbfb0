using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using QUADATIA.CommunicationLibrary;
using Xunit;

namespace QUADATIA.Tests
{
    /// <summary>Starts the stand-in receiver (or caster) program and reads the address it prints.</summary>
    public sealed class StandIn : IDisposable
    {
        readonly Process process;
        public readonly string Address;

        public StandIn(string arguments)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "QUADATIA.Receiver.exe");
            process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments) { RedirectStandardOutput = true, UseShellExecute = false });
            Address = process.StandardOutput.ReadLine();
        }

        /// <summary>Pauses or resumes the stand-in (a device that stops answering for a while).</summary>
        public void Pause(bool paused)
        {
            Process.Start("kill", (paused ? "-STOP " : "-CONT ") + process.Id).WaitForExit();
        }

        /// <summary>The stand-in's next line of output (a second port's path).</summary>
        public string ReadLine()
        {
            return process.StandardOutput.ReadLine();
        }

        /// <summary>A receiver object for a V8 (NovAtel board) on the stand-in's port, opened as the program opens it.</summary>
        public QuadatiaGps OpenReceiver()
        {
            CommLibGlobal.SerialPortType = SerialPortType.OpenNetCF;
            QuadatiaGps gps = QuadatiaGpsFactory.FromGpsType(GpsCfg.QUADATIA_Type.V8, GpsCfg.CommType.Serial);
            gps.IsMessageMode = false;
            Assert.True(gps.Open(null, null, Address + ",115200", GpsCfg.CommType.Serial));
            ProtocolQuadatiaGps.SupportQuadatiaCommand = true;
            return gps;
        }

        public void Dispose()
        {
            if (!process.HasExited)
                process.Kill();
            process.WaitForExit(2000);
        }
    }

    public class OwnProtocolTests : IClassFixture<OwnProtocolTests.Receiver>
    {
        public sealed class Receiver : IDisposable
        {
            public readonly StandIn StandIn = new StandIn("22.5 114.25 20");
            public void Dispose() { StandIn.Dispose(); }
        }

        readonly StandIn receiver;

        public OwnProtocolTests(Receiver fixture)
        {
            receiver = fixture.StandIn;
        }

        static void With(StandIn standIn, Action<QuadatiaGps, ProtocolQuadatiaGps> body)
        {
            QuadatiaGps gps = standIn.OpenReceiver();
            try { body(gps, gps.QuadatiaCmd); }
            finally { gps.Close(); }
        }

        [Fact]
        public void SettingsAreReadAndWrittenBack()
        {
            With(receiver, (gps, q) =>
            {
                Assert.True(q.GetSetting());
                Assert.Equal("QR12345", q.Setting.Id);
                Assert.Equal(5.1, q.Setting.HardwareVersion);
                Assert.Equal(3, q.Setting.RadioChannel);
                Assert.Equal(1.0, q.Setting.Interval);
                q.Setting.WorkMode = WorkMode.StaticStation;
                Assert.True(q.SetSetting());
                q.Setting.WorkMode = WorkMode.RoverStation;
                Assert.True(q.GetSetting());
                Assert.Equal(WorkMode.StaticStation, q.Setting.WorkMode);
                Assert.Equal(1.0, q.Setting.Interval);
            });
        }

        [Fact]
        public void RadioChannelDataLinkAndVpnLink()
        {
            With(receiver, (gps, q) =>
            {
                Assert.True(q.GetRadioFrq());
                Assert.Equal(new[] { 466.5, 466.6 }, q.Setting.RadioFrq);
                Assert.True(q.GetBestRadioChannel(3));
                Assert.Equal(4, q.Setting.BestRadioChannel);
                Assert.True(q.GetSupportCmdList());
                WirelessSetting link = (WirelessSetting)q.WirelessData.Clone();
                link.IPString = "127.0.0.1";
                link.Port = 2101;
                link.ISP = "cmnet";
                "surveyor".CopyTo(0, link.NetUserName, 0, 8);
                Assert.True(q.SetDataLink(link));
                q.WirelessData.Port = 0;
                Assert.True(q.GetDataLink() && q.GetVPNLink());
                Assert.Equal(2101, q.WirelessData.Port);
                Assert.Equal("cmnet", q.WirelessData.ISP);
                Assert.Equal("surveyor", new string(q.WirelessData.NetUserName).TrimEnd('\0'));
            });
        }

        [Fact]
        public void IrtkSettingsAreWrittenAndReadBack()
        {
            With(receiver, (gps, q) =>
            {
                Assert.True(q.GetVersion());
                q.Setting.VersionType = 8;
                q.Setting.VoiceType = IRTKVoiceType.English;
                q.Setting.CellFenceName = "围栏一";
                q.Setting.CellMessageFrequency = (char)300;
                Assert.True(q.SetIRTKSetting());
                q.Setting.CellFenceName = string.Empty;
                Assert.True(q.GetIRTKSetting());
                Assert.Equal(IRTKVoiceType.English, q.Setting.VoiceType);
                Assert.StartsWith("围栏一", q.Setting.CellFenceName);
                Assert.Equal(300, (int)q.Setting.CellMessageFrequency);
            });
        }

        [Fact]
        public void BaseAndRoverAreSetWithoutPromptsAndTheBasePositionIsSent()
        {
            using (MessageBoxes boxes = new MessageBoxes())
                With(receiver, (gps, q) =>
                {
                    Assert.True(q.GetSetting() && q.GetSupportCmdList());
                    QuadatiaBaseProperty station = new QuadatiaBaseProperty();
                    station.WirelessSetting.CityNumberString = "0010123";
                    Assert.True(q.SetBase(station));
                    Assert.True(q.GetSetting());
                    Assert.Equal(WorkMode.BaseStation, q.Setting.WorkMode);
                    Assert.Equal(new[] { 10, 123 }, q.WirelessData.CityNumber);
                    Assert.True(q.SetRover(new QuadatiaRoverProperty()));
                    Assert.True(q.GetSetting());
                    Assert.Equal(WorkMode.RoverStation, q.Setting.WorkMode);
                    Assert.True(q.SendBasePos(new QUADATIA.Data.BLH { B = 0.39, L = 1.99, H = 20 }, -2.5));
                    Assert.Empty(boxes.Texts);
                });
        }

        [Fact]
        public void StaticRecordingStartsStopsListsAndDeletes()
        {
            With(receiver, (gps, q) =>
            {
                int error;
                Assert.True(q.Static_Start(1500, "AB", out error));
                Assert.Equal(0, error);
                string name = null; DateTime created = DateTime.MinValue; uint seconds = 0, size = 0; bool recording = false;
                Assert.True(q.Static_RecordingState(ref name, ref created, ref seconds, ref size, ref recording));
                Assert.True(recording);
                Assert.Equal("AB      .dat", name);
                Assert.True(q.Static_Stop());
                Assert.True(q.Static_RecordingState(ref name, ref created, ref seconds, ref size, ref recording));
                Assert.False(recording);
                List<string> names = new List<string>(); List<DateTime> dates = new List<DateTime>(); List<int> sizes = new List<int>(); uint count = 0;
                Assert.True(q.Static_GetFileList(0, 10, ref names, ref dates, ref sizes, ref count));
                Assert.Equal(new DateTime(2026, 12, 14), dates.Single());
                Assert.Equal(4096, sizes.Single());
                Assert.True(q.Static_DeleteFile(names.ToArray(), out error));
            });
        }

        [Fact]
        public void VersionIdAndCommandList()
        {
            With(receiver, (gps, q) =>
            {
                Assert.True(q.GetVersion());
                Assert.Equal(5.1, q.Setting.ProductId);
                Assert.True(q.GetID());
                Assert.Equal("QR12345", q.Setting.ID);
                Assert.True(q.GetSupportCmdList());
                Assert.True(SupportCommand.Exsit(q.Setting, SupportCommand.SCL2.GS_COMMAND));
            });
        }

        [Fact]
        public void RegistrationIsReadAndEveryNewCodeRefused()
        {
            With(receiver, (gps, q) =>
            {
                Assert.True(q.GetEndDay());
                Assert.Equal("1234567", q.Setting.RegistCode);
                Assert.Equal(new DateTime(2000, 1, 1, 23, 59, 59), q.Setting.RegistedDate);
                int error = 0;
                Assert.False(q.SetEndDay("084056000000000000000", ref error));
                Assert.Equal(-4, error);
                // A code that passes the handheld's checks (for "1234567", ending 2030-06-15) goes to
                // the receiver, which never acknowledges it.
                byte[] ab = { 84, 56, 42, 214, 38, 64, 0 };
                ab[6] = (byte)(ab.Take(6).Aggregate(0, (x, b) => x ^ b) ^ 10);
                error = 0;
                Assert.False(q.SetEndDay(string.Concat(ab.Select(b => b.ToString("000"))), ref error));
                Assert.True(q.GetEndDay());
                Assert.True(q.Setting.RegistedDate.Year < 2009);
            });
        }

        [Fact]
        public void ShutdownStopsTheReceiver()
        {
            using (StandIn own = new StandIn("22.5 114.25 20"))
                With(own, (gps, q) =>
                {
                    int events = 0;
                    gps.OnData += (m, raw) => events++;
                    Assert.True(PseudoTerminal.WaitFor(() => events > 0, 3000));
                    q.Shutdown();
                    Thread.Sleep(1500);
                    int after = events;
                    Thread.Sleep(1500);
                    Assert.Equal(after, events);
                });
        }

        [Fact]
        public void GprsModemReachesTheCasterForSourceTableAndNodeTest()
        {
            using (StandIn caster = new StandIn("--caster 27102 MOUNT1 MOUNT2"))
                With(receiver, (gps, q) =>
                {
                    WirelessSetting ws = new WirelessSetting { IPString = "127.0.0.1", Port = 27102, ISP = "cmnet", CorsNodeString = "MOUNT2" };
                    gps.Gprs.Connect(ws);
                    Assert.True(gps.Gprs.Result);
                    gps.Gprs.GetSourceTable(ws);
                    Assert.Equal(new[] { "MOUNT1", "MOUNT2" }, gps.Gprs.CorsNodes.Select(n => n.Name).ToArray());
                    Assert.Equal("RTCM 3.2", gps.Gprs.CorsNodes[1].RefTypeString);
                    bool correct = false;
                    gps.Gprs.notify += (status, runover, result) => correct = runover && result;
                    gps.Gprs.Connect(ws);
                    gps.Gprs.TestNode(ws);
                    Assert.True(correct);
                });
        }
    }
}
