/*
 * Sets this model's device settings: Bluetooth and USB as connection types, with the Psion7525
 * option and text resources, after clearing earlier entries.
 */
using System.Windows.Forms;
using QUADATIA.CommunicationLibrary.Properties;

namespace QUADATIA.CommunicationLibrary
{
    public class Psion_7525_1 : InitHpcType
    {
        public override void Init()
        {
            ConnectTypes.Clear();
            ConnectTypes.Add(ConnectType.BlueTooth);
            ConnectTypes.Add(ConnectType.USB);
            Options = Resources.HPC_Psion7525;
            Txt_Options = Resources.Txt_HPC_Psion7525;
        }
    }
}
