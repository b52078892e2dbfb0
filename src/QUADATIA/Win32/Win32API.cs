using System;
using System.Runtime.InteropServices;

namespace QUADATIA.Win32
{
    /// <summary>
    /// Windows CE system calls (coredll.dll).
    /// </summary>
    public static class Win32API
    {
        /// <summary>
        /// 窗口过程
        /// </summary>
        public delegate int WndProc(IntPtr hWnd, uint msg, uint wParam, int lParam);

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern IntPtr SetWindowLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern int CallWindowProc(IntPtr lpPrevWndFunc, IntPtr hWnd, uint msg, uint wParam, int lParam);

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern int PostMessage(int hWnd, int msg, int wParam, int lParam);

        /// <summary>
        /// SYSTEMTIME, in UTC.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SystemTime
        {
            public ushort wYear;
            public ushort wMonth;
            public ushort wDayOfWeek;
            public ushort wDay;
            public ushort wHour;
            public ushort wMinute;
            public ushort wSecond;
            public ushort wMiliseconds;
        }

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern bool SetSystemTime(ref SystemTime lpSystemTime);

        [Flags]
        public enum PlaySoundFlags
        {
            SND_SYNC = 0x0000,
            SND_ASYNC = 0x0001,
            SND_NODEFAULT = 0x0002,
            SND_MEMORY = 0x0004,
            SND_LOOP = 0x0008,
            SND_NOSTOP = 0x0010,
            SND_NOWAIT = 0x00002000,
            SND_ALIAS = 0x00010000,
            SND_FILENAME = 0x00020000,
            SND_RESOURCE = 0x00040004
        }

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern int PlaySound(string szSound, IntPtr hMod, PlaySoundFlags flags);

        [DllImport("coredll.dll", EntryPoint = "PlaySound", SetLastError = true)]
        public static extern int PlaySoundBytes(byte[] szSound, IntPtr hMod, PlaySoundFlags flags);

        [DllImport("coredll.dll")]
        public static extern uint GetLastError();

        // Serial port (MySerialPort, 005). Handles are 32-bit as on Windows CE.

        [StructLayout(LayoutKind.Sequential)]
        public struct DCB
        {
            public int DCBlength;
            public int BaudRate;
            public uint flags;
            public ushort wReserved;
            public ushort XonLim;
            public ushort XoffLim;
            public byte ByteSize;
            public byte Parity;
            public byte StopBits;
            public byte XonChar;
            public byte XoffChar;
            public byte ErrorChar;
            public byte EofChar;
            public byte EvtChar;
            public ushort wReserved1;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct COMSTAT
        {
            public uint flags;
            public int cbInQue;
            public int cbOutQue;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct COMMTIMEOUTS
        {
            public int ReadIntervalTimeout;
            public int ReadTotalTimeoutMultiplier;
            public int ReadTotalTimeoutConstant;
            public int WriteTotalTimeoutMultiplier;
            public int WriteTotalTimeoutConstant;
        }

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern uint CreateFile(string lpFileName, uint dwDesiredAccess, int dwShareMode, int lpSecurityAttributes, int dwCreationDisposition, int dwFlagsAndAttributes, int hTemplateFile);

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern bool CloseHandle(uint hObject);

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern bool SetCommMask(uint hFile, int dwEvtMask);

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern bool WaitCommEvent(uint hFile, ref uint lpEvtMask, IntPtr lpOverlapped);

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern bool ClearCommError(uint hFile, ref uint lpErrors, ref COMSTAT lpStat);

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern bool GetCommState(uint hFile, ref DCB lpDCB);

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern bool SetCommState(uint hFile, ref DCB lpDCB);

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern bool GetCommTimeouts(uint hFile, ref COMMTIMEOUTS lpCommTimeouts);

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern bool SetCommTimeouts(uint hFile, ref COMMTIMEOUTS lpCommTimeouts);

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern bool ReadFile(uint hFile, byte[] lpBuffer, int nNumberOfBytesToRead, ref int lpNumberOfBytesRead, IntPtr lpOverlapped);

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern bool WriteFile(uint hFile, byte[] lpBuffer, int nNumberOfBytesToWrite, ref int lpNumberOfBytesWritten, IntPtr lpOverlapped);

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern bool PurgeComm(uint hFile, int dwFlags);

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern bool SetupComm(uint hFile, uint dwInQueue, int dwOutQueue);
    }
}
