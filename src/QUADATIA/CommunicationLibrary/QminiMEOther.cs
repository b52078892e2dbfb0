/*
 * Describes an HpcType variant without connection types. The constructor clears the inherited
 * ConnectTypes list in place, then fills HpcImage and HpcDescription from resource entries via
 * static helpers.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using QUADATIA.CommunicationLibrary.Properties;

namespace QUADATIA.CommunicationLibrary
{
	public class QminiMEOther : HpcType
	{
		public QminiMEOther()
		{
			ClearConnectTypes(ConnectTypes);
			HpcImage = (System.Drawing.Bitmap)GetHpcImage();
			// A null resource passes through the string cast and leaves HpcDescription null.
			HpcDescription = (string)GetHpcText();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ClearConnectTypes(object list)
		{
			((List<ConnectType>)list).Clear();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetHpcImage()
		{
			return Resources.HPC_Q5;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetHpcText()
		{
			return Resources.Txt_HPC_Q5;
		}
	}
}
