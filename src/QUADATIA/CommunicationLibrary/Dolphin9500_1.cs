/*
 * Describes one handheld controller model. On construction it empties the inherited
 * connection-type list, then loads this model's picture and text from the library's resources.
 */
using System.Collections.Generic;
using QUADATIA.CommunicationLibrary.Properties;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// HHP DF9500-1操作系统为WM/CE的手机手簿
    /// </summary>
    public class Dolphin9500_1:HpcType
    {
        public Dolphin9500_1()
        {
            // Clearing leaves this model with no connection types in the shared base-class list.
            ClearConnectTypes(ConnectTypes);
            HpcImage = (System.Drawing.Bitmap)GetImage();
            HpcDescription = (string)GetDescription();
        }

        internal static void ClearConnectTypes(List<HpcType.ConnectType> connectTypes)
        {
            connectTypes.Clear();
        }

        internal static object GetImage()
        {
            return Resources.HPC_HHP9500;
        }

        internal static object GetDescription()
        {
            return Resources.Txt_HPC_9500a;
        }
    }
}
