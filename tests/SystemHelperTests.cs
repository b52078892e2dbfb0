using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using QUADATIA.StaticMethod;
using QUADATIA.Win32;
using Xunit;

namespace QUADATIA.Tests
{
    public class SystemHelperTests
    {
        static byte[] Wave()
        {
            var m = new MemoryStream();
            var w = new BinaryWriter(m);
            w.Write("RIFF".ToCharArray()); w.Write(36 + 8); w.Write("WAVEfmt ".ToCharArray());
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8);
            w.Write("data".ToCharArray()); w.Write(8); w.Write(new byte[8]);
            return m.ToArray();
        }

        [Fact]
        public void SoundPlaysAWaveFileAndBytesAndStops()
        {
            string file = Path.Combine(Path.GetTempPath(), "qd-" + Guid.NewGuid().ToString("N") + ".wav");
            File.WriteAllBytes(file, Wave());
            try
            {
                Assert.Equal(0, MySoundPlayer.Play(file));
                Assert.Equal(0, MySoundPlayer.Play(file, true));
                Assert.Equal(0, MySoundPlayer.Stop());
                Assert.Equal(2, MySoundPlayer.Play(file + ".missing"));
                Assert.Equal(0, MySoundPlayer.Play(Wave()));
                Assert.Equal(13, MySoundPlayer.Play(new byte[16]));
                using (var host = new Control())
                    Assert.Equal(0, MySoundPlayer.Play(file, host));
            }
            finally { File.Delete(file); }
        }

        [Fact]
        public void StopwatchMeasuresAndTheClockIsSet()
        {
            QUADATIA_Time.BeginCountTime();
            Thread.Sleep(60);
            double ms = QUADATIA_Time.EndCountTime();
            Assert.InRange(ms, 40, 2000);
            Assert.Equal(ms, QUADATIA_Time.PassedMilliSecond);

            QUADATIA_Time.SetSystemTime(new DateTime(2026, 12, 14, 23, 59, 58, 999, DateTimeKind.Utc));
            Assert.Equal(0u, Win32API.GetLastError());
        }

        [Fact]
        public void DeviceSleepBacklightAndFontCalls()
        {
            StaticMethods.DisableDeviceSleep();
            StaticMethods.DisableDeviceSleep();
            StaticMethods.EnableDeviceSleep();
            StaticMethods.EnableDeviceSleep();
            // Off Windows CE the backlight settings are left alone.
            Assert.False(StaticMethods.DisableBacklightOff());
            Assert.False(StaticMethods.EnableBacklightOff());
            string font = Path.GetTempFileName();
            Assert.Equal(1, StaticMethods.AddFontResource(font));
            File.Delete(font);
            Assert.Equal(0, StaticMethods.AddFontResource(font));
        }

        [Fact]
        public void MessageHooksForwardAndAreRemoved()
        {
            using (var form = new Form())
            {
                var button = new Button();
                form.Controls.Add(button);
                MessageFilterManager.InstallAboutMe(button);
                Assert.True(MessageFilterManager.MsgFilterMap.ContainsKey(form.Handle));
                var filter = MessageFilterManager.MsgFilterMap[button.Handle];
                filter.GetNewMessage += (h, msg, w, l) => msg == 0x100 ? 5 : 0;
                Win32API.WndProc all = (h, msg, w, l) => msg == 0x101 ? 7 : 0;
                MessageFilterManager.AllMessageFilter += all;
                Assert.Equal(5, filter.NewWndProc(button.Handle, 0x100, 0, 0));
                Assert.Equal(7, filter.NewWndProc(button.Handle, 0x101, 0, 0));
                Assert.Equal(0, filter.NewWndProc(button.Handle, 0x102, 0, 0));
                MessageFilterManager.AllMessageFilter -= all;

                IntPtr old = button.Handle;
                typeof(Control).GetMethod("RecreateHandle", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, null);
                Assert.NotEqual(old, button.Handle);
                MessageFilterManager.UnInstallAboutMe(button);
                Assert.Empty(MessageFilterManager.MsgFilterMap);
            }
        }
    }
}
