// Stand-in for a GNSS receiver (a device) so the program's receiver jobs run on this machine.
// It opens a pseudo-terminal pair, prints the port's path, and then
//  - streams, once a second, NMEA (GGA, GSA, GSV, ZDA, RMC) and NovAtel binary logs (BESTPOS,
//    PSRDOP) computed from the position on its command line, moving north 0.1 m a second;
//  - answers the program's own receiver commands (4-character head, 16-bit length, data, XOR
//    check, CR LF) as ProtocolQuadatiaGps reads the replies. The heads are hidden strings in the
//    program; the stand-in knows them by the placeholder tokens the decryptor stand-in gives
//    (StringStore.Get(id): "#" and the id in hex). It keeps the settings written to it and reads them back. It reports
//    no valid registration (end day 2000-01-01) and never acknowledges a registration code;
//  - answers the GPRS modem's AT commands with OK and, after AT+CIPSTART, relays the link to the
//    given address (the caster stand-in, Caster.cs);
//  - answers the handheld's Bluetooth module commands that come through the same port as the
//    program parses the replies ("!$%..." → "#!$OK"; S32, SM,1, DA,A000, ST,10 and a device
//    address → "OK"; ATD1<address> → "999", connected). Anything else unframed (such as the
//    module's hidden search commands) gets no answer and is dropped after half a second.
// Usage: QUADATIA.Receiver.exe <latitude> <longitude> <height>   (degrees, metres)
//        QUADATIA.Receiver.exe --caster <port> <mount> [<mount> ...]
//        QUADATIA.Receiver.exe --gateway <port> <user> <password> <latitude> <longitude> <height> [<seconds>]
//        QUADATIA.Receiver.exe --total-station <horizontal DDDMMSS> <vertical DDDMMSS> <distance>
//        QUADATIA.Receiver.exe --sounder <high-frequency depth> <low-frequency depth>

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace QUADATIA.Receiver
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "--caster")
            {
                Caster.Run(int.Parse(args[1]), args);
                return;
            }
            if (args.Length > 0 && args[0] == "--gateway")
            {
                Gateway.Run(args);
                return;
            }
            if (args.Length > 0 && args[0] == "--total-station")
            {
                TotalStation.Run(args);
                return;
            }
            if (args.Length > 0 && args[0] == "--sounder")
            {
                Sounder.Run(args);
                return;
            }
            double lat = double.Parse(args[0], CultureInfo.InvariantCulture);
            double lon = double.Parse(args[1], CultureInfo.InvariantCulture);
            double height = double.Parse(args[2], CultureInfo.InvariantCulture);
            new Receiver(lat, lon, height).Run();
        }
    }

    public class Receiver
    {
        private readonly double _lat, _lon, _height;
        private readonly DateTime _start = DateTime.UtcNow;
        private int _master;
        private readonly object _writeLock = new object();
        private bool _shutDown;
        private TcpClient _relay;

        // Settings the receiver keeps (the bytes of the settings reply, from byte 6).
        private readonly byte[] _settings = new byte[34];
        private byte[] _parameters = new byte[160];
        private byte[] _vpn = new byte[100];
        private byte[] _irtk = new byte[32];
        private string _staticFile = "        ";
        private bool _recording;
        private int _staticInterval = 5, _staticCutoff = 10;

        public Receiver(double lat, double lon, double height)
        {
            _lat = lat;
            _lon = lon;
            _height = height;
            Encoding.ASCII.GetBytes("QR12345").CopyTo(_settings, 0);
            byte[] fields = { 10, 10, 0, 1, 1, 5, 1, 2, 1, 3 };      // interval, rate, board, mode, link, frequency, SH, FH, power, channel
            fields.CopyTo(_settings, 7);
            _settings[28] = 0xFF;                                   // no radio module
            _settings[29] = 1;                                      // sky baud HIGH
        }

        public void Run()
        {
            string path;
            _master = OpenPty(out path);
            Console.WriteLine(path);
            Console.Out.Flush();
            Thread stream = new Thread(Stream);
            stream.IsBackground = true;
            stream.Start();
            List<byte> input = new List<byte>();
            byte[] buffer = new byte[4096];
            DateTime last = DateTime.UtcNow;
            while (true)
            {
                int n = (int)read(_master, buffer, (IntPtr)buffer.Length);
                if (n <= 0)
                {
                    if (input.Count > 0 && (DateTime.UtcNow - last).TotalMilliseconds > 500)
                        input.Clear();     // an unanswered command, or a frame that never completed
                    Thread.Sleep(20);      // nothing sent, or no program has the port open
                    continue;
                }
                last = DateTime.UtcNow;
                for (int i = 0; i < n; i++)
                    input.Add(buffer[i]);
                Handle(input);
            }
        }

        /// <summary>Opens a raw pseudo-terminal pair (master non-blocking); the program opens the path.</summary>
        internal static int OpenPty(out string path)
        {
            int master = posix_openpt(2 | 0x100 | 0x800);
            grantpt(master);
            unlockpt(master);
            path = Marshal.PtrToStringAnsi(ptsname(master));
            byte[] termios = new byte[256];
            int slave = open(path, 2 | 0x100);
            tcgetattr(slave, termios);
            cfmakeraw(termios);
            tcsetattr(slave, 0, termios);
            return master;
        }

        /// <summary>Waits for the program's next bytes on a stand-in's port.</summary>
        internal static int ReadWaiting(int port, byte[] buffer)
        {
            int n;
            while ((n = (int)read(port, buffer, (IntPtr)buffer.Length)) <= 0)
                Thread.Sleep(10);
            return n;
        }

        private void Send(byte[] data)
        {
            lock (_writeLock)
                write(_master, data, (IntPtr)data.Length);
        }

        private void Send(string text)
        {
            Send(Encoding.ASCII.GetBytes(text));
        }

        #region Commands

        private void Handle(List<byte> input)
        {
            while (input.Count > 0)
            {
                if (_relay != null)
                {
                    try { _relay.GetStream().Write(input.ToArray(), 0, input.Count); }
                    catch (Exception) { _relay = null; }
                    input.Clear();
                    return;
                }
                if (input[0] == '#')
                {
                    if (input.Count < 6)
                        return;
                    int length = input[4] + input[5] * 256;
                    if (input.Count < length + 7)
                        return;
                    string head = Encoding.ASCII.GetString(input.GetRange(0, 4).ToArray());
                    byte[] data = input.GetRange(6, length).ToArray();
                    input.RemoveRange(0, length + 7);
                    int id;
                    if (int.TryParse(head.Substring(1), NumberStyles.HexNumber, null, out id))
                        Answer(head, id, data);
                    continue;
                }
                if (Module(input))
                    continue;
                int end = input.IndexOf((byte)'\n');
                if (end < 0)
                    return;
                string line = Encoding.ASCII.GetString(input.GetRange(0, end + 1).ToArray()).Trim();
                input.RemoveRange(0, end + 1);
                if (line.StartsWith("AT"))
                    Modem(line);
            }
        }

        private void Reply(string head, byte[] payload)
        {
            byte[] frame = new byte[payload.Length + 9];
            Encoding.ASCII.GetBytes(head).CopyTo(frame, 0);
            frame[4] = (byte)payload.Length;
            frame[5] = (byte)(payload.Length >> 8);
            payload.CopyTo(frame, 6);
            byte bcc = 0;
            for (int i = 2; i < payload.Length + 6; i++)
                bcc ^= frame[i];
            frame[payload.Length + 6] = bcc;
            frame[payload.Length + 7] = 13;
            frame[payload.Length + 8] = 10;
            Send(frame);
        }

        private void Answer(string head, int id, byte[] data)
        {
            switch (id)
            {
                case 3590:      // version: work mode code, product id x10
                    Reply(head, new byte[] { 2, 51, 1 });
                    break;
                case 132:       // settings (older layout, 7-character ID)
                    if (data.Length >= 6)
                    {
                        _settings[7] = (byte)(data[0] * 10);
                        _settings[8] = (byte)(data[1] * 10);
                        _settings[9] = data[2];
                        _settings[10] = data[3];
                        _settings[27] = data[4];
                        _settings[11] = data[5];
                        Reply(head, new byte[] { 0 });
                    }
                    else
                        Reply(head, _settings);
                    break;
                case 3800:      // registration code and end day, XOR 170 from byte 7
                    Reply(head, EndDay());
                    break;
                case 3812:      // a new registration code: never acknowledged
                    break;
                case 3992:      // heartbeat: the receiver ID, XOR 170 from byte 7
                    byte[] beat = new byte[20];
                    byte[] receiverId = Encoding.ASCII.GetBytes("QR12345");
                    for (int i = 0; i < 19; i++)
                        beat[i + 1] = (byte)((i < receiverId.Length ? receiverId[i] : 0) ^ 170);
                    Reply(head, beat);
                    break;
                case 4064:      // IRTK settings written: voice, alarm, permit, IRTK, 4G, fence name, frequency
                    _irtk = data;
                    Reply(head, new byte[] { 0 });
                    break;
                case 4052:      // IRTK settings read: voice, permit, alarm, auto power-off, 4G, fence name, frequency, Bluetooth
                    byte[] irtk = new byte[31];
                    irtk[0] = _irtk[0]; irtk[1] = _irtk[2]; irtk[2] = _irtk[1]; irtk[4] = _irtk[4];
                    Array.Copy(_irtk, 5, irtk, 5, 20);
                    irtk[25] = _irtk[25]; irtk[26] = _irtk[26];
                    irtk[30] = 1;
                    Reply(head, irtk);
                    break;
                case 3728:      // command set
                    Reply(head, new byte[] { 0xFF, 0xFF, 0x80 });
                    break;
                case 3860:      // network parameters
                    if (data.Length > 0)
                    {
                        _parameters = data;
                        Reply(head, new byte[] { 0 });
                    }
                    else
                        Reply(head, _parameters);
                    break;
                case 4040:      // VPN user and password
                    if (data.Length > 0)
                    {
                        _vpn = data;
                        Reply(head, new byte[] { 0 });
                    }
                    else
                        Reply(head, _vpn);
                    break;
                case 3896:      // static recording start: name (8), antenna height (mm)
                    _staticFile = Encoding.ASCII.GetString(data, 0, 8);
                    _recording = true;
                    Reply(head, new byte[] { 0 });
                    break;
                case 3908:      // static recording stop
                    _recording = false;
                    Reply(head, new byte[] { 0 });
                    break;
                case 3944:      // recording state: name, flag, size, FAT date and time, seconds
                    byte[] state = new byte[21];
                    Encoding.ASCII.GetBytes(_staticFile).CopyTo(state, 0);
                    state[8] = (byte)(_recording ? 1 : 0);
                    state[12] = 100;
                    state[13] = 0x5D; state[14] = 0x8E;   // 2026-12-14
                    state[15] = 0x02; state[16] = 0x00;
                    state[20] = 30;
                    Reply(head, state);
                    break;
                case 3920:      // file list: 32-byte directory entries
                    byte[] list = new byte[32];
                    Encoding.ASCII.GetBytes((_staticFile.Trim().Length > 0 ? _staticFile : "STATIC01") + "DAT").CopyTo(list, 0);
                    list[16] = 0x8E; list[17] = 0x5D;
                    BitConverter.GetBytes(4096).CopyTo(list, 28);
                    Reply(head, list);
                    break;
                case 4088:      // base position
                case 3932:      // delete files
                    Reply(head, new byte[] { 0 });
                    break;
                case 3956:      // static interval and cutoff
                    if (data.Length >= 2)
                    {
                        _staticInterval = data[0];
                        _staticCutoff = data[1];
                    }
                    Reply(head, new[] { (byte)_staticInterval, (byte)_staticCutoff });
                    break;
                case 4016:      // radio frequencies, 10 kHz big-endian
                    Reply(head, new byte[] { 2, 0xB6, 0x3A, 0xB6, 0x44 });
                    break;
                case 4028:      // best radio channel from the one asked
                    Reply(head, new byte[] { 0, (byte)(data.Length > 0 ? data[0] + 1 : 1), 30 });
                    break;
                case 3740:      // shut down
                case 3752:
                    _shutDown = true;
                    break;
                case 3848:      // auto request mode accepted
                case 3836:
                case 3674:
                    Reply(head, new byte[] { 0 });
                    break;
            }
        }

        private byte[] EndDay()
        {
            byte[] reply = new byte[20];
            byte[] plain = new byte[19];
            Encoding.ASCII.GetBytes("1234567").CopyTo(plain, 0);
            plain[7] = 2000 / 256; plain[8] = 2000 % 256; plain[9] = 1; plain[10] = 1;
            byte check = 0;
            int sum = 0;
            for (int i = 0; i < 11; i++)
            {
                check ^= plain[i];
                sum += plain[i];
            }
            plain[11] = check;
            plain[12] = (byte)(sum >> 8);
            plain[13] = (byte)sum;
            for (int i = 0; i < 19; i++)
                reply[i + 1] = (byte)(plain[i] ^ 170);
            return reply;
        }

        private static readonly string[] ModuleCommands = { "!$%XD0", "!$%XD3", "!$%BD000", "!$%BR", "S32", "SM,1", "DA,A000", "ST,10" };

        /// <summary>
        /// A Bluetooth module command written without a line end, or a device address to connect to.
        /// </summary>
        private bool Module(List<byte> input)
        {
            string text = Encoding.ASCII.GetString(input.ToArray());
            foreach (string command in ModuleCommands)
            {
                if (text.StartsWith(command))
                {
                    input.RemoveRange(0, command.Length);
                    Send(command.StartsWith("!") ? "#!$OK\r\n" : "OK\r\n");
                    return true;
                }
            }
            if (Regex.IsMatch(text, "^[0-9A-Fa-f]{12}$"))
            {
                input.Clear();
                Send("OK\r\n");
                return true;
            }
            return false;
        }

        private void Modem(string line)
        {
            if (line.StartsWith("ATD1"))
            {
                Send("999\r\n");
                return;
            }
            Match start = Regex.Match(line, "AT\\+CIPSTART=\"\\w+\",\"([^\"]+)\",\"(\\d+)\"");
            if (start.Success)
            {
                try
                {
                    _relay = new TcpClient(start.Groups[1].Value, int.Parse(start.Groups[2].Value));
                    Send("CONNECT OK\r\n");
                    Thread relay = new Thread(Relay);
                    relay.IsBackground = true;
                    relay.Start(_relay);
                }
                catch (SocketException)
                {
                    Send("CONNECT FAIL\r\n");
                }
                return;
            }
            Send("OK\r\n");
        }

        private void Relay(object state)
        {
            TcpClient client = (TcpClient)state;
            byte[] buffer = new byte[4096];
            try
            {
                int n;
                while ((n = client.GetStream().Read(buffer, 0, buffer.Length)) > 0)
                {
                    byte[] part = new byte[n];
                    Array.Copy(buffer, part, n);
                    Send(part);
                }
            }
            catch (Exception)
            {
            }
            _relay = null;
        }

        #endregion

        #region Position stream

        private void Stream()
        {
            while (true)
            {
                if (!_shutDown)
                    SendEpoch(Send);
                Thread.Sleep(1000);
            }
        }

        /// <summary>One second's output: NMEA and the NovAtel BESTPOS and PSRDOP logs.</summary>
        public void SendEpoch(Action<byte[]> Send)
        {
            DateTime now = DateTime.UtcNow;
            double lat = _lat + (now - _start).TotalSeconds * 0.1 / 6378137.0 * 180 / Math.PI;
            string time = now.ToString("HHmmss.ff", CultureInfo.InvariantCulture);
            Send(Nmea(string.Format(CultureInfo.InvariantCulture, "GPGGA,{0},{1},{2},4,12,0.8,{3:F3},M,0.0,M,1.0,0001", time, Dm(lat, true), Dm(_lon, false), _height)));
            Send(Nmea("GPGSA,A,3,02,05,09,12,15,18,21,25,,,,,1.6,0.8,1.4"));
            Send(Nmea("GPGSV,2,1,08,02,62,045,48,05,40,120,45,09,25,200,40,12,70,300,50"));
            Send(Nmea("GPGSV,2,2,08,15,15,080,36,18,33,160,43,21,50,240,47,25,20,330,39"));
            Send(Nmea("GPZDA," + time + now.ToString(",dd,MM,yyyy", CultureInfo.InvariantCulture) + ",00,00"));
            Send(Nmea(string.Format(CultureInfo.InvariantCulture, "GPRMC,{0},A,{1},{2},0.19,0.0,{3},,,R", time, Dm(lat, true), Dm(_lon, false), now.ToString("ddMMyy"))));
            double seconds = (now - new DateTime(1980, 1, 6)).TotalSeconds + 18;
            ushort week = (ushort)(seconds / 604800);
            uint ms = (uint)((seconds - week * 604800.0) * 1000);
            byte[] bestpos = new byte[72];
            BitConverter.GetBytes(50).CopyTo(bestpos, 4);                    // NARROW_INT
            BitConverter.GetBytes(lat).CopyTo(bestpos, 8);
            BitConverter.GetBytes(_lon).CopyTo(bestpos, 16);
            BitConverter.GetBytes(_height).CopyTo(bestpos, 24);
            BitConverter.GetBytes(0.01f).CopyTo(bestpos, 40);
            BitConverter.GetBytes(0.01f).CopyTo(bestpos, 44);
            BitConverter.GetBytes(0.02f).CopyTo(bestpos, 48);
            Encoding.ASCII.GetBytes("0001").CopyTo(bestpos, 52);
            bestpos[64] = 12; bestpos[65] = 12; bestpos[66] = 12;
            Send(NovAtel(42, week, ms, bestpos));
            byte[] dop = new byte[28];
            BitConverter.GetBytes(1.6f).CopyTo(dop, 4);
            BitConverter.GetBytes(0.8f).CopyTo(dop, 8);
            Send(NovAtel(174, week, ms, dop));
        }

        private static string Dm(double degrees, bool isLat)
        {
            double a = Math.Abs(degrees);
            int d = (int)a;
            string text = (d * 100 + (a - d) * 60).ToString(isLat ? "0000.000000" : "00000.000000", CultureInfo.InvariantCulture);
            return text + "," + (isLat ? (degrees < 0 ? "S" : "N") : (degrees < 0 ? "W" : "E"));
        }

        private static byte[] Nmea(string body)
        {
            int sum = 0;
            foreach (char c in body)
                sum ^= c;
            return Encoding.ASCII.GetBytes("$" + body + "*" + sum.ToString("X2") + "\r\n");
        }

        private static byte[] NovAtel(ushort id, ushort week, uint ms, byte[] body)
        {
            byte[] frame = new byte[28 + body.Length + 4];
            frame[0] = 0xAA; frame[1] = 0x44; frame[2] = 0x12; frame[3] = 28;
            BitConverter.GetBytes(id).CopyTo(frame, 4);
            BitConverter.GetBytes((ushort)body.Length).CopyTo(frame, 8);
            BitConverter.GetBytes(week).CopyTo(frame, 14);
            BitConverter.GetBytes(ms).CopyTo(frame, 16);
            body.CopyTo(frame, 28);
            uint crc = 0;
            for (int i = 0; i < 28 + body.Length; i++)
            {
                crc ^= frame[i];
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            BitConverter.GetBytes(crc).CopyTo(frame, 28 + body.Length);
            return frame;
        }

        #endregion

        [DllImport("libc")] private static extern int posix_openpt(int flags);
        [DllImport("libc")] private static extern int grantpt(int fd);
        [DllImport("libc")] private static extern int unlockpt(int fd);
        [DllImport("libc")] private static extern IntPtr ptsname(int fd);
        [DllImport("libc")] private static extern int open(string path, int flags);
        [DllImport("libc")] private static extern int close(int fd);
        [DllImport("libc")] internal static extern IntPtr read(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc")] internal static extern IntPtr write(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc")] private static extern int tcgetattr(int fd, byte[] termios);
        [DllImport("libc")] private static extern int tcsetattr(int fd, int actions, byte[] termios);
        [DllImport("libc")] private static extern void cfmakeraw(byte[] termios);
    }
}
