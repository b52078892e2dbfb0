/*
 * Measures intervals in milliseconds from the system tick counter, and sets the system clock.
 * BeginCountTime and EndCountTime record their ticks in shared static fields, so Begin must come
 * first. EndCountTime and PassedMilliSecond both return end minus begin, which stays the same
 * until either call runs again. SetSystemTime copies a DateTime into a Win32 structure and hands
 * it to the native call.
 */
using QUADATIA.Win32;
using System;
using System.Runtime.CompilerServices;

namespace QUADATIA.StaticMethod
{
	public sealed partial class QUADATIA_Time
	{
		/// <summary>
		/// Stored as double, but it only ever holds an int tick, so the casts back to int are
		/// exact.
		/// </summary>
		private static double beginTickCount;

		private static double endTickCount;

[MethodImpl(MethodImplOptions.NoInlining)] 		internal static int CurrentTickCount()
		{
			return Environment.TickCount;
		}

[MethodImpl(MethodImplOptions.NoInlining)] public static void BeginCountTime() {
			beginTickCount = CurrentTickCount();
		}

[MethodImpl(MethodImplOptions.NoInlining)] public static double EndCountTime() {
			endTickCount = CurrentTickCount();
			// The ticks are subtracted as int, so a wrap of the counter between the two calls
			// still gives the elapsed time: 2,147,483,000 then -2,147,483,000 gives 1,296.
			return unchecked((int)endTickCount - (int)beginTickCount);
		}

		/// <summary>
		/// Before any BeginCountTime or EndCountTime call both fields are zero, so this returns 0.
		/// </summary>
		public static double PassedMilliSecond
		{
[MethodImpl(MethodImplOptions.NoInlining)] 
			get
			{
				return unchecked((int)endTickCount - (int)beginTickCount);
			}
		}

[MethodImpl(MethodImplOptions.NoInlining)] public static void SetSystemTime(	DateTime newSysTime)
		{
			Win32API.SystemTime systemTime = default(Win32API.SystemTime);
			// The fields are copied without time-zone conversion, and Win32 SetSystemTime reads
			// them as UTC, so callers should pass a UTC value.
			systemTime.wYear = (ushort)newSysTime.Year;
			systemTime.wMonth = (ushort)newSysTime.Month;
			systemTime.wDay = (ushort)newSysTime.Day;
			systemTime.wHour = (ushort)newSysTime.Hour;
			systemTime.wMinute = (ushort)newSysTime.Minute;
			systemTime.wSecond = (ushort)newSysTime.Second;
			systemTime.wMiliseconds = (ushort)newSysTime.Millisecond;
			Win32API.SetSystemTime(ref systemTime);
		}

[MethodImpl(MethodImplOptions.NoInlining)] public QUADATIA_Time()
		{
			InitializeStatics();
			mvm2eCqwpTfu1qHkdni(this);
		}

		internal static bool AlwaysTrue()
		{
			return true;
		}

		internal static bool AlwaysFalse()
		{
			return false;
		}

[MethodImpl(MethodImplOptions.NoInlining)] 		internal static void InitializeStatics()
		{
			Platform.Bootstrap.jeRhA7wgBSuom();
		}
	}
}
