/*
 * Holds base-side link settings as public fields. The constructor defaults to the outer data link,
 * HIGH SkyBaute, RadioPower Unknown and a new WirelessSetting, and leaves Channel at 0.
 */
using System.IO.Ports;
using System.Runtime.CompilerServices;

namespace QUADATIA.CommunicationLibrary
{
	public class QuadatiaBaseProperty
	{
		public DataLinKMode DataLinkMode;

		public int Channel;

		public SkyBaute SkyBaute;

		public V30Module.RadioPower RadioPower;

		public WirelessSetting WirelessSetting;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public QuadatiaBaseProperty()
		{
			DataLinkMode = DataLinKMode.OuterDataLink;
			SkyBaute = SkyBaute.HIGH;
			RadioPower = V30Module.RadioPower.Unknown;
			WirelessSetting = new WirelessSetting();
		}
	}
}
