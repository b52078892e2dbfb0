/*
 * Keeps a Windows CE device awake and, as the method names put it, turns off the backlight's
 * automatic switch-off, using static state shared across the process. DisableDeviceSleep starts a
 * 30-second timer whose callback resets the system and shell idle timers, and EnableDeviceSleep
 * stops it once every Disable call has been matched. DisableBacklightOff copies selected timeout
 * values under a current-user key and a local-machine key into companion values and writes 0 in
 * their place, then passes a named event to EventModify. EnableBacklightOff copies the values
 * back. Per-value counters make repeated Disable calls write only once and let Enable restore only
 * what this process saved.
 */
namespace QUADATIA.StaticMethod
{
    using Microsoft.Win32;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Threading;
    using WM1J7HNk2gf1h1P8F2;

    /// <summary>
    /// 提供通用静态方法的工具
    /// </summary>   
    public sealed class StaticMethods
    {
        #region 字段

        /// <summary>
        /// Number of DisableDeviceSleep calls not yet matched by EnableDeviceSleep; the timer
        /// exists only while this count is above zero.
        /// </summary>
        static int DeviceIdleConter;

        /// <summary>
        /// Created when DeviceIdleConter goes from 0 to 1 and disposed when it goes from 1 to 0. It
        /// is held in a field so it stays referenced while running and can be disposed later.
        /// </summary>
        static Timer waitingTimer = null;

        /// <summary>
        /// Each of these counters acts as a 0/1 flag for one timeout value. A 1 means
        /// DisableBacklightOff has zeroed that value and saved its old setting; a 0 means there is
        /// nothing to restore.
        /// </summary>
        static int backlightAC_TimeOut_conter = 0;
        static int backlightDC_TimeOut_conter = 0;
        static int backlightPowerOff_conter = 0;
        static int backlightUserIdle_conter = 0;
        static int backlightUserIdlePresent_conter = 0;
        static int backlightUserInactivity_conter = 0; 

        #endregion        

        #region 公有 静态 方法        
        /// <summary>
        /// Adapts the native CreateEvent: the booleans become 1 or 0, the first argument is
        /// IntPtr.Zero, and eventName must be a string or null, otherwise the cast throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static IntPtr CreateEvent(bool manualReset, bool initialState, object eventName)
        {
            return CreateEvent(IntPtr.Zero, Convert.ToInt32(manualReset), Convert.ToInt32(initialState), (string)eventName);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void TimerMethod(object state)
        {
            // Exceptions are discarded because this runs on a timer thread, where an unhandled
            // exception would end the process.
            try
            {
                // The native calls run only on Windows CE; elsewhere the callback does nothing,
                // although DisableDeviceSleep still starts the timer.
                if (Environment.OSVersion.Platform == PlatformID.WinCE)
                {
                    SystemIdleTimerReset();
                    SHIdleTimerReset();
                }
            }
            catch { }
        }
        /// <summary>
        /// 禁用睡眠，不进入休眠状态。
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DisableDeviceSleep()
        {
            // Nested calls only raise the count; for example, two Disable calls followed by one
            // Enable leave it at 1, with the timer still running.
            DeviceIdleConter++;
            if (DeviceIdleConter == 1)
            {
                // A due time of 0 resets the idle timers at once, and the 30000 ms period repeats
                // the reset every 30 seconds.
                waitingTimer = new Timer(new TimerCallback(TimerMethod), null, 0, 30000);
            }
        }
        /// <summary>
        /// 启用睡眠，可以进入休眠状态。
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void EnableDeviceSleep()
        {
            // Calls must be paired. An Enable with no earlier Disable drives the count to -1, so
            // the next Disable reaches only 0 and starts no timer.
            DeviceIdleConter--;
            if (DeviceIdleConter == 0)
            {
                if (waitingTimer != null)
                {
                    waitingTimer.Dispose();
                }
                waitingTimer = null;
            }
        }
        /// <summary>
        /// 禁用背光自动关闭
        /// </summary>
        /// <returns>操作成功返回<c>true</c>， 否则返回<c>false</c></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool DisableBacklightOff()
        {
            // On any platform other than Windows CE this returns false without touching the
            // registry.
            if (Environment.OSVersion.Platform != PlatformID.WinCE)
            {
                return false;
            }
            // Both keys are closed in the finally block whichever path the method takes.
            RegistryKey uKey=null, lKey=null;
            // Set only when a value under the current key was written, so the named event is used
            // only after a change.
            bool needSeedEvent = false;
            try
            {
                // The key is opened writable. A missing key yields null and that section is
                // skipped rather than treated as a failure.
                uKey = Registry.CurrentUser.OpenSubKey(RkV1FKfitZxGXU0n5f.HK30rpMkBv(348), true);
                if (uKey != null)
                {
                    string str11 = String.Empty;
                    string str22 = String.Empty;
                    // A missing value makes GetValue return null, so ToString throws and the catch
                    // returns false, after any writes already made.
                    str11 = uKey.GetValue(RkV1FKfitZxGXU0n5f.HK30rpMkBv(398)).ToString();
                    str22 = uKey.GetValue(RkV1FKfitZxGXU0n5f.HK30rpMkBv(430)).ToString();
                    str11 = str11.Trim();
                    str22 = str22.Trim();
                    
                    // A value already equal to the HK30rpMkBv(452) string is left alone, and its
                    // counter is not touched.
                    if (str11 != RkV1FKfitZxGXU0n5f.HK30rpMkBv(452))
                    {
                        // From 0 the counter becomes 1 and the value is saved. From 1 it would
                        // reach 2, so it is stepped back to 1 and nothing is written, which stops
                        // a repeated call from overwriting the saved setting.
                        backlightUserIdle_conter++;
                        if (backlightUserIdle_conter == 1)
                        {
                            // The live value is set to 0 before the old setting is stored under
                            // HK30rpMkBv(458). Int32.Parse requires that old setting to be numeric
                            // text.
                            uKey.SetValue(RkV1FKfitZxGXU0n5f.HK30rpMkBv(398), 0);
                            uKey.SetValue(RkV1FKfitZxGXU0n5f.HK30rpMkBv(458), Int32.Parse(str11));
                            needSeedEvent = true;
                        }
                        else
                        {
                            backlightUserIdle_conter--;
                        }
                    }
                    if (str22 != RkV1FKfitZxGXU0n5f.HK30rpMkBv(452))
                    {
                        backlightUserIdlePresent_conter++;
                        if (backlightUserIdlePresent_conter == 1)
                        {
                            uKey.SetValue(RkV1FKfitZxGXU0n5f.HK30rpMkBv(430), 0);
                            uKey.SetValue(RkV1FKfitZxGXU0n5f.HK30rpMkBv(508), Int32.Parse(str22));
                            needSeedEvent = true;
                        }
                        else
                        {
                            backlightUserIdlePresent_conter--;
                        }
                    }
                    if (needSeedEvent)
                    {
                        // The event is created or opened by the name HK30rpMkBv(548), passed to
                        // EventModify with 3, and its handle is closed straight away.
                        IntPtr ev = CreateEvent(false, true, RkV1FKfitZxGXU0n5f.HK30rpMkBv(548));
                        if (ev != IntPtr.Zero)
                        {
                            EventModify(ev, 3);
                            CloseHandle(ev);
                        }
                    }
                }
                // Reset so that the machine-key event below is used only if a machine-key value
                // changed.
                needSeedEvent = false;
                // The local-machine key is handled independently: a missing key skips this
                // section, and the user-key changes above stay in place.
                lKey = Registry.LocalMachine.OpenSubKey(RkV1FKfitZxGXU0n5f.HK30rpMkBv(592), true);
                if (lKey != null)
                {
                    string str111 = String.Empty;
                    string str222 = String.Empty;
                    string str333 = String.Empty;
                    string str444 = String.Empty;
                    str111 = lKey.GetValue(RkV1FKfitZxGXU0n5f.HK30rpMkBv(692)).ToString();
                    str222 = lKey.GetValue(RkV1FKfitZxGXU0n5f.HK30rpMkBv(724)).ToString();
                    str333 = lKey.GetValue(RkV1FKfitZxGXU0n5f.HK30rpMkBv(752)).ToString();
                    str444 = lKey.GetValue(RkV1FKfitZxGXU0n5f.HK30rpMkBv(780)).ToString();
                    str111 = str111.Trim();
                    str222 = str222.Trim();
                    str333 = str333.Trim();
                    str444 = str444.Trim();

                    // Same pattern as the user key, applied to four values, each with its own
                    // counter and its own companion value for the saved setting.
                    if (str111 != RkV1FKfitZxGXU0n5f.HK30rpMkBv(452))
                    {
                        backlightAC_TimeOut_conter++;
                        if (backlightAC_TimeOut_conter == 1)
                        {
                            lKey.SetValue(RkV1FKfitZxGXU0n5f.HK30rpMkBv(692), 0);
                            lKey.SetValue(RkV1FKfitZxGXU0n5f.HK30rpMkBv(804), Int32.Parse(str111));
                            needSeedEvent = true;
                        }
                        else
                        {
                            backlightAC_TimeOut_conter--;
                        }
                    }
                    if (str222 != RkV1FKfitZxGXU0n5f.HK30rpMkBv(452))
                    {
                        backlightDC_TimeOut_conter++;
                        if (backlightDC_TimeOut_conter == 1)
                        {
                            lKey.SetValue(RkV1FKfitZxGXU0n5f.HK30rpMkBv(724), 0);
                            lKey.SetValue(RkV1FKfitZxGXU0n5f.HK30rpMkBv(854), Int32.Parse(str222));
                            needSeedEvent = true;
                        }
                        else
                        {
                            backlightDC_TimeOut_conter--;
                        }
                    }
                    if (str333 != RkV1FKfitZxGXU0n5f.HK30rpMkBv(452))
                    {
                        backlightPowerOff_conter++;
                        if (backlightPowerOff_conter == 1)
                        {
                            lKey.SetValue(RkV1FKfitZxGXU0n5f.HK30rpMkBv(752), 0);
                            lKey.SetValue(RkV1FKfitZxGXU0n5f.HK30rpMkBv(900), Int32.Parse(str333));
                            needSeedEvent = true;
                        }
                        else
                        {
                            backlightPowerOff_conter--;
                        }
                    }
                    if (str444 != RkV1FKfitZxGXU0n5f.HK30rpMkBv(452))
                    {
                        backlightUserInactivity_conter++;
                        if (backlightUserInactivity_conter == 1)
                        {
                            lKey.SetValue(RkV1FKfitZxGXU0n5f.HK30rpMkBv(780), 0);
                            lKey.SetValue(RkV1FKfitZxGXU0n5f.HK30rpMkBv(946), Int32.Parse(str444));
                            needSeedEvent = true;
                        }
                        else
                        {
                            backlightUserInactivity_conter--;
                        }
                    }

                    if (needSeedEvent)
                    {
                        // A different event name, HK30rpMkBv(988), is used after machine-key
                        // changes than after user-key changes.
                        IntPtr ev = CreateEvent(false, true, RkV1FKfitZxGXU0n5f.HK30rpMkBv(988));
                        if (ev != IntPtr.Zero)
                        {
                            EventModify(ev, 3);
                            CloseHandle(ev);
                        }
                    }
                    
                }
                // Reached even when neither key exists, so true means no exception occurred, not
                // that anything changed.
                return true;
            }
            catch
            {
                // Any failure, including a missing value or non-numeric text, lands here and is
                // reported only as false.
                return false;
            }
            finally
            {
                if (uKey != null)
                {
                    uKey.Close();
                    uKey = null;
                }
                if (lKey != null)
                {
                    lKey.Close();
                    lKey = null;
                }
            }
        }
        /// <summary>
        /// 启用背光自动关闭
        /// </summary>
        /// <returns>操作成功返回<c>true</c>， 否则返回<c>false</c></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool EnableBacklightOff()
        {
            // Mirrors DisableBacklightOff, with the same platform check, keys and events, but
            // reads the companion values and writes the saved settings back.
            if (Environment.OSVersion.Platform != PlatformID.WinCE)
            {
                return false;
            }
            RegistryKey uKey = null, lKey = null;
            bool needSeedEvent = false;
            try
            {
                uKey = Registry.CurrentUser.OpenSubKey(RkV1FKfitZxGXU0n5f.HK30rpMkBv(348), true);
                if (uKey != null)
                {
                    string str1 = String.Empty;
                    string str2 = String.Empty;
                    // Reads the companion values written by DisableBacklightOff, not the live
                    // settings.
                    str1 = uKey.GetValue(RkV1FKfitZxGXU0n5f.HK30rpMkBv(458)).ToString();
                    str2 = uKey.GetValue(RkV1FKfitZxGXU0n5f.HK30rpMkBv(508)).ToString();
                    if (str1.Trim() != RkV1FKfitZxGXU0n5f.HK30rpMkBv(452))
                    {
                        // After a matching Disable the counter goes from 1 to 0, the saved setting
                        // is copied back, and the companion is set to 0. With nothing pending it
                        // would go from 0 to -1, so it is raised back to 0 and nothing is written.
                        backlightUserIdle_conter--;
                        if (backlightUserIdle_conter == 0)//反操作
                        {
                            // The companion is zeroed first and then the live value is restored
                            // from the text read above.
                            uKey.SetValue(RkV1FKfitZxGXU0n5f.HK30rpMkBv(458), 0);
                            uKey.SetValue(RkV1FKfitZxGXU0n5f.HK30rpMkBv(398), Int32.Parse(str1));
                            needSeedEvent = true;
                        }
                        else
                        {
                            backlightUserIdle_conter++;
                        }
                    }
                    if (str2.Trim() != RkV1FKfitZxGXU0n5f.HK30rpMkBv(452))
                    {
                        backlightUserIdlePresent_conter--;
                        if (backlightUserIdlePresent_conter == 0)//反操作
                        {
                            uKey.SetValue(RkV1FKfitZxGXU0n5f.HK30rpMkBv(508), 0);
                            uKey.SetValue(RkV1FKfitZxGXU0n5f.HK30rpMkBv(430), Int32.Parse(str2));
                            needSeedEvent = true;
                        }
                        else
                        {
                            backlightUserIdlePresent_conter++;
                        }
                    }
                    if (needSeedEvent)
                    {
                        IntPtr ev = CreateEvent(false, true, RkV1FKfitZxGXU0n5f.HK30rpMkBv(548));
                        if (ev != IntPtr.Zero)
                        {
                            EventModify(ev, 3);
                            CloseHandle(ev);
                        }
                    }
                }
                // Reset so that the machine-key event below reflects only machine-key restores.
                needSeedEvent = false;
                lKey = Registry.LocalMachine.OpenSubKey(RkV1FKfitZxGXU0n5f.HK30rpMkBv(592), true);
                if (lKey != null)
                {
                    string str111 = String.Empty;
                    string str222 = String.Empty;
                    string str333 = String.Empty;
                    string str444 = String.Empty;
                    // The four companion values are read before any counter changes, so a missing
                    // one aborts the section before anything here is written.
                    str111 = lKey.GetValue(RkV1FKfitZxGXU0n5f.HK30rpMkBv(804)).ToString();
                    str222 = lKey.GetValue(RkV1FKfitZxGXU0n5f.HK30rpMkBv(854)).ToString();
                    str333 = lKey.GetValue(RkV1FKfitZxGXU0n5f.HK30rpMkBv(900)).ToString();
                    str444 = lKey.GetValue(RkV1FKfitZxGXU0n5f.HK30rpMkBv(946)).ToString();

                    // Each of the four machine-key values follows the same decrement, check and
                    // restore rule as the user-key values.
                    if (str111.Trim() != RkV1FKfitZxGXU0n5f.HK30rpMkBv(452))
                    {
                        backlightAC_TimeOut_conter--;
                        if (backlightAC_TimeOut_conter == 0)//反操作
                        {
                            lKey.SetValue(RkV1FKfitZxGXU0n5f.HK30rpMkBv(804), 0);
                            lKey.SetValue(RkV1FKfitZxGXU0n5f.HK30rpMkBv(692), Int32.Parse(str111));
                            needSeedEvent = true;
                        }
                        else
                        {
                            backlightAC_TimeOut_conter++;   
                        }
                    }
                    if (str222.Trim() != RkV1FKfitZxGXU0n5f.HK30rpMkBv(452))
                    {
                        backlightDC_TimeOut_conter--;
                        if (backlightDC_TimeOut_conter == 0)//反操作
                        {
                            lKey.SetValue(RkV1FKfitZxGXU0n5f.HK30rpMkBv(854), 0);
                            lKey.SetValue(RkV1FKfitZxGXU0n5f.HK30rpMkBv(724), Int32.Parse(str222));
                            needSeedEvent = true;
                        }
                        else
                        {
                            backlightDC_TimeOut_conter++;
                        }
                    }
                    if (str333.Trim() != RkV1FKfitZxGXU0n5f.HK30rpMkBv(452))
                    {
                        backlightPowerOff_conter--;
                        if (backlightPowerOff_conter == 0)//反操作
                        {
                            lKey.SetValue(RkV1FKfitZxGXU0n5f.HK30rpMkBv(900), 0);
                            lKey.SetValue(RkV1FKfitZxGXU0n5f.HK30rpMkBv(752), Int32.Parse(str333));
                            needSeedEvent = true;
                        }
                        else
                        {
                            backlightPowerOff_conter++;
                        }
                    }
                    if (str444.Trim() != RkV1FKfitZxGXU0n5f.HK30rpMkBv(452))
                    {
                        backlightUserInactivity_conter--;
                        if (backlightUserInactivity_conter == 0)//反操作
                        {
                            lKey.SetValue(RkV1FKfitZxGXU0n5f.HK30rpMkBv(946), 0);
                            lKey.SetValue(RkV1FKfitZxGXU0n5f.HK30rpMkBv(780), Int32.Parse(str444));
                            needSeedEvent = true;
                        }
                        else
                        {
                            backlightUserInactivity_conter++;
                        }
                    }

                    if (needSeedEvent)
                    {
                        IntPtr ev = CreateEvent(false, true, RkV1FKfitZxGXU0n5f.HK30rpMkBv(988));
                        if (ev != IntPtr.Zero)
                        {
                            EventModify(ev, 3);
                            CloseHandle(ev);
                        }
                    }
                }
                // As in DisableBacklightOff, true means only that no exception occurred.
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (uKey != null)
                {
                    uKey.Close();
                    uKey = null;
                }
                if (lKey != null)
                {
                    lKey.Close();
                    lKey = null;
                }
            }
        }
        #endregion

        #region 非公共方法

        /// <summary>
        /// Resets the system idle timer; called only from TimerMethod.
        /// </summary>
        [DllImport("coredll.dll", SetLastError = true)]
        private static extern void SystemIdleTimerReset();

        /// <summary>
        /// Resets the shell idle timer; called only from TimerMethod, right after
        /// SystemIdleTimerReset.
        /// </summary>
        [DllImport("aygshell.dll", SetLastError = true)]
        private static extern void SHIdleTimerReset();

        #endregion

        /// <summary>
        /// Raw import behind the CreateEvent wrapper. The integers carry the manual-reset and
        /// initial-state flags, and the string is the event name.
        /// </summary>
        [DllImport("coredll.dll", SetLastError=true)]
        private static extern IntPtr CreateEvent(IntPtr p0, int p1, int p2, string p3);

        /// <summary>
        /// Called with the handle from CreateEvent and the value 3 after each batch of registry
        /// writes.
        /// </summary>
        [DllImport("coredll.dll", SetLastError=true)]
        private static extern int EventModify(IntPtr p0, uint p1);

        /// <summary>
        /// Releases the event handle right after EventModify, so none is kept between calls.
        /// </summary>
        [DllImport("coredll.dll", SetLastError=true)]
        private static extern int CloseHandle(IntPtr p0);

        /// <summary>
        /// Public pass-through: the file name goes straight to the native function and its int
        /// result is returned unchanged.
        /// </summary>
        [DllImport("coredll.dll", SetLastError=true)]
        public static extern int AddFontResource(string fileName);
    }
}
