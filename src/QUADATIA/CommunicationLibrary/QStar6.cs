/*
 * Describes the Q5/Q8 handheld HPC type: it fills connectLists with one combined USB, Wi-Fi,
 * Bluetooth and settings entry and returns the Q5 image and manual resources.
 */
using System;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// HPC Q5/Q8系列手持机
    /// </summary>
    public class QStar6 : ManualHpcType
    {

        /// <summary>
        /// 连接HPC设备类别
        /// </summary>
        public override void SetConnectType()
        {
            connectLists.Clear();
            // The four flags are OR-ed into one value, so the list holds exactly one entry after
            // this call.
            connectLists.Add(ConnectType.Usb
                | ConnectType.Wifi
                | ConnectType.Bluetooth
                | ConnectType.Setting);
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
