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
    }
}
