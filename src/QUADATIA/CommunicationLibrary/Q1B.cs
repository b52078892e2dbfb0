/*
 * Sets this model's device settings: Bluetooth and USB as connection types, reusing the same Q5
 * option and text resources as Ihanl18, which allows USB only.
 */
using System.Windows.Forms;
using QUADATIA.CommunicationLibrary.Properties;

namespace QUADATIA.CommunicationLibrary
{
    public class Q1B : InitHpcType
    {
        /// <summary>
        /// 初始化。
        /// </summary>
        public override void Init()
        {
            ConnectTypes.Clear();
            ConnectTypes.Add(ConnectType.BlueTooth);
            ConnectTypes.Add(ConnectType.USB);
            Options = Resources.HPC_Q5;
            Txt_Options = Resources.Txt_HPC_Q5;
        }

    }
}
