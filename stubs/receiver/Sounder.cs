using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;

namespace QUADATIA.Receiver
{
    /// <summary>
    /// Stand-in for an echo sounder (a device) on a pseudo-terminal. Five times a second it sends
    /// a depth frame in the layout Protocols.ini gives ("$", the high- and low-frequency depths in
    /// centimetres as six digits each, separated by ",", then "A" for a good reading, CR LF). It
    /// answers the 360 sounder's commands (F0 F0, command id, two data bytes) and keeps the
    /// settings they write: a setting is acknowledged with ESC, the command id in hex and "OK";
    /// the voltage query (0x10) with ESC, "10" and the voltage in two digits; the settings query
    /// (0x0E) with A0 A0 and the 13 settings as big-endian 16-bit values, 64 bytes in all.
    /// Usage: QUADATIA.Receiver.exe --sounder &lt;high-frequency depth m&gt; &lt;low-frequency depth m&gt;
    /// </summary>
    public static class Sounder
    {
        // Sounding, gain, auto gain, power, auto power, cut water, back light, impulse width,
        // sound speed, threshold, auto threshold, baud rate id, Bluetooth.
        private static readonly short[] Settings = { 1, 5, 0, 3, 0, 50, 1, 2, 1500, 4, 0, 2, 1 };
        private static short voltage;

        public static void Run(string[] args)
        {
            int high = (int)Math.Round(double.Parse(args[1], CultureInfo.InvariantCulture) * 100);
            int low = (int)Math.Round(double.Parse(args[2], CultureInfo.InvariantCulture) * 100);
            string path;
            int port = Receiver.OpenPty(out path);
            Console.WriteLine(path);
            Console.Out.Flush();
            object writeLock = new object();
            Action<byte[]> send = bytes => { lock (writeLock) Receiver.write(port, bytes, (IntPtr)bytes.Length); };
            new Thread(() =>
            {
                while (true)
                {
                    send(Encoding.ASCII.GetBytes(string.Format("${0:000000},{1:000000}A\r\n", high, low)));
                    Thread.Sleep(200);
                }
            }) { IsBackground = true }.Start();
            List<byte> input = new List<byte>();
            byte[] buffer = new byte[256];
            while (true)
            {
                int n = Receiver.ReadWaiting(port, buffer);
                for (int i = 0; i < n; i++)
                    input.Add(buffer[i]);
                while (input.Count >= 5)
                {
                    if (input[0] != 0xF0 || input[1] != 0xF0)
                    {
                        input.RemoveAt(0);
                        continue;
                    }
                    send(Answer(input[2], input[3], input[4]));
                    input.RemoveRange(0, 5);
                }
            }
        }

        private static byte[] Answer(byte id, byte first, byte second)
        {
            if (id == 0x0E)
            {
                byte[] reply = new byte[64];
                reply[0] = reply[1] = 0xA0;
                for (int i = 0; i < Settings.Length; i++)
                {
                    reply[2 + i * 2] = (byte)(Settings[i] >> 8);
                    reply[3 + i * 2] = (byte)Settings[i];
                }
                return reply;
            }
            if (id == 0x10)
                return Encoding.ASCII.GetBytes("\x1B" + "10" + voltage.ToString("00"));
            // Switches carry the flag in the first byte, values are big-endian.
            bool isSwitch = id == 0x01 || id == 0x03 || id == 0x05 || id == 0x0B || id == 0x0F;
            short value = isSwitch ? first : (short)(first << 8 | second);
            if (id == 0x0F)
                voltage = (short)(value == 1 ? 5 : 0);
            else if (id >= 0x01 && id <= 0x0B)
                Settings[id - 1] = value;
            return Encoding.ASCII.GetBytes("\x1B" + id.ToString("X2") + "OK");
        }
    }
}
