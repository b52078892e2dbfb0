// Stand-in for the OpenNETCF 1.4 serial library (OpenNETCF14.IO.Serial), which is not served here.
// A small working Port over a device file such as a pseudo-terminal: the file is opened raw, a
// reader thread buffers what arrives and raises DataReceived once RThreshold bytes are waiting,
// Input takes up to InputLen bytes (0 = all) and Output writes. The port name is the device path,
// or the name of an appSettings entry in the program's config file that holds the path
// (for example key "COM3", value "/dev/pts/5"). Linux only: it uses libc directly.

using System;
using System.Collections.Generic;
using System.Configuration;
using System.Runtime.InteropServices;
using System.Threading;

namespace OpenNETCF14.IO.Serial
{
    public enum BaudRates
    {
        CBR_110 = 110, CBR_300 = 300, CBR_600 = 600, CBR_1200 = 1200, CBR_2400 = 2400, CBR_4800 = 4800,
        CBR_9600 = 9600, CBR_14400 = 14400, CBR_19200 = 19200, CBR_38400 = 38400, CBR_56000 = 56000,
        CBR_57600 = 57600, CBR_115200 = 115200, CBR_128000 = 128000, CBR_230400 = 230400, CBR_256000 = 256000
    }

    public class BasicPortSettings
    {
        public BaudRates BaudRate = BaudRates.CBR_9600;
    }

    public class Port
    {
        public delegate void CommEvent();
        public event CommEvent DataReceived;

        public string PortName;
        public BasicPortSettings Settings = new BasicPortSettings();
        public bool RTSEnable;
        public int RThreshold = 1;
        public int InputLen;

        private readonly List<byte> _received = new List<byte>();
        private int _fd = -1;
        private Thread _reader;

        public Port()
        {
        }

        public Port(string portName)
        {
            PortName = portName;
        }

        public bool IsOpen
        {
            get { return _fd >= 0; }
        }

        public bool Open()
        {
            if (IsOpen)
                return true;
            string path = ConfigurationManager.AppSettings[PortName] ?? PortName;
            int fd = open(path, O_RDWR | O_NOCTTY | O_NONBLOCK);
            if (fd < 0)
                throw new System.IO.IOException("cannot open " + path);
            byte[] termios = new byte[256];
            if (tcgetattr(fd, termios) == 0)
            {
                cfmakeraw(termios);
                tcsetattr(fd, 0, termios);
            }
            lock (_received)
                _received.Clear();
            _fd = fd;
            _reader = new Thread(ReadLoop);
            _reader.IsBackground = true;
            _reader.Start(fd);
            return true;
        }

        public bool Close()
        {
            int fd = _fd;
            _fd = -1;
            if (_reader != null && _reader != Thread.CurrentThread)
                _reader.Join(1000);
            _reader = null;
            if (fd >= 0)
                close(fd);
            return true;
        }

        public int InBufferCount
        {
            get
            {
                lock (_received)
                    return _received.Count;
            }
        }

        public byte[] Input
        {
            get
            {
                lock (_received)
                {
                    int count = InputLen > 0 ? Math.Min(InputLen, _received.Count) : _received.Count;
                    byte[] data = _received.GetRange(0, count).ToArray();
                    _received.RemoveRange(0, count);
                    return data;
                }
            }
        }

        public byte[] Output
        {
            set
            {
                int done = 0;
                while (IsOpen && done < value.Length)
                {
                    byte[] part = new byte[value.Length - done];
                    Array.Copy(value, done, part, 0, part.Length);
                    int n = (int)write(_fd, part, (IntPtr)part.Length);
                    if (n > 0)
                        done += n;
                    else
                        Thread.Sleep(5);
                }
            }
        }

        private void ReadLoop(object state)
        {
            int fd = (int)state;
            byte[] buffer = new byte[4096];
            PollFd[] poll = { new PollFd { fd = fd, events = POLLIN } };
            while (_fd == fd)
            {
                if (Poll(poll, (UIntPtr)1, 100) <= 0)
                    continue;
                int n = (int)read(fd, buffer, (IntPtr)buffer.Length);
                if (n <= 0)
                {
                    Thread.Sleep(50);
                    continue;
                }
                int count;
                lock (_received)
                {
                    for (int i = 0; i < n; i++)
                        _received.Add(buffer[i]);
                    count = _received.Count;
                }
                CommEvent handler = DataReceived;
                if (handler != null && count >= RThreshold)
                    handler();
            }
        }

        private const int O_RDWR = 2, O_NOCTTY = 0x100, O_NONBLOCK = 0x800;
        private const short POLLIN = 1;

        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd
        {
            public int fd;
            public short events;
            public short revents;
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int open(string path, int flags);
        [DllImport("libc")]
        private static extern int close(int fd);
        [DllImport("libc")]
        private static extern IntPtr read(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc")]
        private static extern IntPtr write(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc", EntryPoint = "poll")]
        private static extern int Poll([In, Out] PollFd[] fds, UIntPtr count, int timeout);
        [DllImport("libc")]
        private static extern int tcgetattr(int fd, byte[] termios);
        [DllImport("libc")]
        private static extern int tcsetattr(int fd, int actions, byte[] termios);
        [DllImport("libc")]
        private static extern void cfmakeraw(byte[] termios);
    }
}
