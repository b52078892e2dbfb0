/*
 * Describes a catch-all HPC device type that reuses the Q5 image and manual, as QStar6 does, but
 * offers no connection types.
 */
using System;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// HPC其它设备
    /// </summary>
    public class QminiMOther : ManualHpcType
    {
        /// <summary>
        /// 连接HPC设备类别
        /// </summary>
        public override void SetConnectType()
        {
            // Nothing is added after clearing, so connectLists is left with no entries.
            connectLists.Clear();
        }

        /// <summary>
        /// 获取HPC设备类别图片
        /// </summary>
        public override object GetImage()
        {
            return QUADATIA.CommunicationLibrary.Properties.Resources.HPC_Q5;
        }

        /// <summary>
        /// 获取HPC设备手册
        /// </summary>
        public override String GetManual()
        {
            return QUADATIA.CommunicationLibrary.Properties.Resources.Txt_HPC_Q5;
        }
    }
}
