using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace QUADATIA.Tests
{
    /// <summary>
    /// A pseudo-terminal pair for link tests: the program opens SlavePath as its serial port, the
    /// test writes what the device sends to the master side and reads what the program sends.
    /// </summary>
    public sealed class PseudoTerminal : IDisposable
    {
        private readonly int _master;
        public readonly string SlavePath;

        public PseudoTerminal()
        {
            _master = posix_openpt(2 | 0x100);
            grantpt(_master);
            unlockpt(_master);
            SlavePath = Marshal.PtrToStringAnsi(ptsname(_master));
            byte[] termios = new byte[256];
            int slave = open(SlavePath, 2 | 0x100);
            tcgetattr(slave, termios);
            cfmakeraw(termios);
            tcsetattr(slave, 0, termios);
            close(slave);
        }

        public void Send(byte[] data)
        {
            write(_master, data, (IntPtr)data.Length);
        }

        public void Send(string text)
        {
            Send(Encoding.ASCII.GetBytes(text));
        }

        /// <summary>Reads what the program has sent, waiting up to timeout ms for the first byte.</summary>
        public byte[] Receive(int timeout)
        {
            List<byte> data = new List<byte>();
            byte[] buffer = new byte[4096];
            PollFd[] fds = { new PollFd { fd = _master, events = 1 } };
            while (poll(fds, (UIntPtr)1, data.Count == 0 ? timeout : 50) > 0)
            {
                int n = (int)read(_master, buffer, (IntPtr)buffer.Length);
                if (n <= 0)
                    break;
                for (int i = 0; i < n; i++)
                    data.Add(buffer[i]);
            }
            return data.ToArray();
        }

        /// <summary>Waits (bounded) until the condition holds.</summary>
        public static bool WaitFor(Func<bool> condition, int timeout = 5000)
        {
            int start = Environment.TickCount;
            while (!condition())
            {
                if (Environment.TickCount - start > timeout)
                    return false;
                Thread.Sleep(20);
            }
            return true;
        }

        public void Dispose()
        {
            close(_master);
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd
        {
            public int fd;
            public short events;
            public short revents;
        }

        [DllImport("libc")] private static extern int posix_openpt(int flags);
        [DllImport("libc")] private static extern int grantpt(int fd);
        [DllImport("libc")] private static extern int unlockpt(int fd);
        [DllImport("libc")] private static extern IntPtr ptsname(int fd);
        [DllImport("libc")] private static extern int open(string path, int flags);
        [DllImport("libc")] private static extern int close(int fd);
        [DllImport("libc")] private static extern IntPtr read(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc")] private static extern IntPtr write(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc")] private static extern int poll([In, Out] PollFd[] fds, UIntPtr count, int timeout);
        [DllImport("libc")] private static extern int tcgetattr(int fd, byte[] termios);
        [DllImport("libc")] private static extern int tcsetattr(int fd, int actions, byte[] termios);
        [DllImport("libc")] private static extern void cfmakeraw(byte[] termios);
    }
}
