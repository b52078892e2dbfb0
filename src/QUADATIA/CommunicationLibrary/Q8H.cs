/*
 * Defines a handheld controller model. Construction clears the base class's connection types, then
 * sets a bitmap and description taken from resources.
 */
using System.Collections.Generic;
using QUADATIA.CommunicationLibrary.Properties;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// Q系列手机手簿定义
    /// </summary>
    public class Q8H : HpcType
    {
        public Q8H()
        {
            ClearConnectTypes(ConnectTypes);
            // The casts expect a Bitmap and a string; any other resource type throws
            // InvalidCastException.
            HpcImage = (System.Drawing.Bitmap)GetImage();
            HpcDescription = (string)GetDescription();
        }

        internal static void ClearConnectTypes(List<HpcType.ConnectType> connectTypes)
        {
            connectTypes.Clear();
        }

        internal static object GetImage()
        {
            return Resources.HPC_Q5;
        }

        internal static object GetDescription()
        {
            return Resources.Txt_HPC_Q5;
        }
    }
}
