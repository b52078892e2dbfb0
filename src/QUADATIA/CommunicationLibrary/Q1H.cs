/*
 * Describes an HpcType variant with no connection types. The constructor empties the inherited
 * ConnectTypes list, then sets HpcImage and HpcDescription from resource entries through three
 * small static helpers.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using QUADATIA.CommunicationLibrary.Properties;

namespace QUADATIA.CommunicationLibrary
{
	public class Q1H : HpcType
	{
		public Q1H()
		{
			ClearConnectTypes(ConnectTypes);
			HpcImage = (System.Drawing.Bitmap)GetHpcImage();
			HpcDescription = (string)GetHpcText();
		}

		/// <summary>
		/// The cast throws InvalidCastException unless the object passed is a
		/// List&lt;ConnectType&gt;.
		/// </summary>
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
