/*
 * Defines another handheld controller model. On construction it empties its inherited
 * connection-type list and takes its image and description from resources.
 */
using System.Collections.Generic;
using QUADATIA.CommunicationLibrary.Properties;
namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// Q麦迷系列手机手簿定义
    /// </summary>
    public class QminiM3T : HpcType
    {
        public QminiM3T()
        {
            ClearConnectTypes(ConnectTypes);
            HpcImage = (System.Drawing.Bitmap)GetImage();
            HpcDescription = (string)GetDescription();
        }

        /// <summary>
        /// Empties whatever list is passed in; the constructor passes the inherited ConnectTypes
        /// list.
        /// </summary>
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
