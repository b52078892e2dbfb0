/*
 * Holds a rover's link settings as public fields. The constructor defaults to the outer data link,
 * HIGH SkyBaute and a new WirelessSetting, and leaves Channel at 0.
 */
using System.IO.Ports;
using System.Runtime.CompilerServices;

namespace QUADATIA.CommunicationLibrary
{
	public class QuadatiaRoverProperty
	{
		public DataLinKMode DataLinkMode;

		public int Channel;

		public SkyBaute SkyBaute;

		public WirelessSetting WirelessSetting;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public QuadatiaRoverProperty()
		{
			DataLinkMode = DataLinKMode.OuterDataLink;
			SkyBaute = SkyBaute.HIGH;
			WirelessSetting = new WirelessSetting();
		}
	}
}
