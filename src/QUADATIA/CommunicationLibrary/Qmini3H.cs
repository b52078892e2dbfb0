/*
 * Describes an HpcType variant that lists no connection types. Its constructor clears the
 * inherited ConnectTypes list in place, then loads HpcImage and HpcDescription from resource
 * entries.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using QUADATIA.CommunicationLibrary.Properties;

namespace QUADATIA.CommunicationLibrary
{
	public class Qmini3H : HpcType
	{
		public Qmini3H()
		{
			ClearConnectTypes(ConnectTypes);
			// The explicit cast throws InvalidCastException if the resource object is not a
			// Bitmap.
			HpcImage = (System.Drawing.Bitmap)GetHpcImage();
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
