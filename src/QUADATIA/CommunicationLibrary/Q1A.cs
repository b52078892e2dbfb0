/*
 * Defines a handheld controller model. Its constructor empties the inherited connection-type list
 * and fills the image and description from resources.
 */
using System.Collections.Generic;
using QUADATIA.CommunicationLibrary.Properties;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// M3系列手机手簿定义
    /// </summary>
    public class Q1A : HpcType
    {
        public Q1A()
        {
            ClearConnectTypes(ConnectTypes);
            // Uses the same image and text resources as Q8H and QminiM3T, so all three get
            // matching image and description.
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
