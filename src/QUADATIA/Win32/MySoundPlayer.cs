/*
 * Wraps Win32 sound playback behind static methods that play a file path or an in-memory byte
 * array, or stop playback, optionally tied to a Windows Forms control's handle. Each public method
 * builds PlaySound flags, calls one of the internal helpers, ignores that call's return value and
 * reports the thread's last Win32 error code instead.
 */
using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace QUADATIA.Win32
{

    public class MySoundPlayer
    {
        /// <summary>
        /// The constructor is private and every member is static, so the class is never
        /// instantiated.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private MySoundPlayer()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int Play(string filename)
        {
            // Only the last error code is returned, not PlaySound's own result, so callers see
            // GetLastError's value.
            InvokePlaySound(filename, IntPtr.Zero, Win32API.PlaySoundFlags.SND_FILENAME | Win32API.PlaySoundFlags.SND_ASYNC);
            return (int)GetLastErrorCode();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int Play(string filename, bool isSync)
        {
            // Passing true leaves out SND_ASYNC, so the call blocks until playback finishes; false
            // matches the single-argument overload.
            InvokePlaySound(filename, IntPtr.Zero, isSync
                ? Win32API.PlaySoundFlags.SND_FILENAME
                : Win32API.PlaySoundFlags.SND_FILENAME | Win32API.PlaySoundFlags.SND_ASYNC);
            return (int)GetLastErrorCode();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int Play(string filename, Control host)
        {
            InvokePlaySound(filename, GetControlHandle(host), Win32API.PlaySoundFlags.SND_FILENAME | Win32API.PlaySoundFlags.SND_ASYNC);
            return (int)GetLastErrorCode();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int Stop()
        {
            // Stop reuses the filename call with an empty name and the same async filename flags.
            InvokePlaySound(string.Empty, IntPtr.Zero, Win32API.PlaySoundFlags.SND_FILENAME | Win32API.PlaySoundFlags.SND_ASYNC);
            return (int)GetLastErrorCode();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int Stop(Control host)
        {
            InvokePlaySound(string.Empty, GetControlHandle(host), Win32API.PlaySoundFlags.SND_FILENAME | Win32API.PlaySoundFlags.SND_ASYNC);
            return (int)GetLastErrorCode();
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int Play(byte[] szSound)
        {
            // Only SND_MEMORY is set, without SND_ASYNC, so playback from the array is
            // synchronous.
            PlaySoundFromBytes(szSound, IntPtr.Zero, Win32API.PlaySoundFlags.SND_MEMORY);
            return (int)GetLastErrorCode();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int Play(byte[] szSound, Control host)
        {
            PlaySoundFromBytes(szSound, GetControlHandle(host), Win32API.PlaySoundFlags.SND_MEMORY);
            return (int)GetLastErrorCode();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int InvokePlaySound(object h, IntPtr hMod, Win32API.PlaySoundFlags flags)
        {
            // The object argument is cast to string, so passing anything else throws
            // InvalidCastException.
            return Win32API.PlaySound((string)h, hMod, flags);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static uint GetLastErrorCode()
        {
            return Win32API.GetLastError();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IntPtr GetControlHandle(object h)
        {
            // A null or non-Control argument throws; reading Handle creates the control's window
            // handle if it does not exist yet.
            return ((Control)h).Handle;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int PlaySoundFromBytes(object h, IntPtr hMod, Win32API.PlaySoundFlags flags)
        {
            return Win32API.PlaySoundBytes((byte[])h, hMod, flags);
        }
    }
}
