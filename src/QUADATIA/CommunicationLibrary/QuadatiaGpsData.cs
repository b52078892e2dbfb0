/*
 * Bundles a receiver's general settings, wireless settings and AT command object behind
 * properties, implementing IDataType. The constructor creates all three. Reset resets the general
 * settings object in place but replaces the AT command and wireless objects. References taken
 * earlier to those two objects then no longer follow the data. Several properties expose the same
 * fields under different names.
 */
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace QUADATIA.CommunicationLibrary
{
	public class QuadatiaGpsData : IDataType
	{
		private QuadatiaGpsSetting generalSetting;

		private WirelessSetting wirelessSetting;

		private AT_Command atCommand;

		public QuadatiaGpsSetting GeneralSetting
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return generalSetting;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal set
			{
				generalSetting = value;
			}
		}

		public WirelessSetting Wireless
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return wirelessSetting;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal set
			{
				wirelessSetting = value;
			}
		}

		/// <summary>
		/// Always reports true; no check is made on the held settings.
		/// </summary>
		/// <summary>
		/// 接收机设置，即GeneralSetting。
		/// </summary>
		public QuadatiaGpsSetting Setting
		{
			get { return generalSetting; }
		}
		/// <summary>
		/// AT指令，即AtCommand。
		/// </summary>
		public AT_Command AT_Command
		{
			get { return atCommand; }
		}
		/// <summary>
		/// 网络设置，即Wireless。
		/// </summary>
		public WirelessSetting WirelessData
		{
			get { return wirelessSetting; }
			// Unlike Wireless, this setter is public, so code outside the library can replace the
			// wireless object.
			set { wirelessSetting = value; }
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool RealTimeCheck()
		{
			return true;
		}

		public AT_Command AtCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return atCommand;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal set
			{
				atCommand = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Reset()
		{
			// This goes through GeneralSetting, so a setting assigned via the internal setter is
			// the one that gets reset.
			ResetSetting(GeneralSetting);
			atCommand = new AT_Command();
			wirelessSetting = new WirelessSetting();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public QuadatiaGpsData()
		{
			// Creating all three objects here keeps every getter non-null until an internal setter
			// assigns null.
			generalSetting = new QuadatiaGpsSetting();
			wirelessSetting = new WirelessSetting();
			atCommand = new AT_Command();
		}

		/// <summary>
		/// Throws InvalidCastException unless the argument is a QuadatiaGpsSetting.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ResetSetting(object setting)
		{
			((QuadatiaGpsSetting)setting).Reset();
		}
	}
}
