/*
 * Sets this model's device settings: Bluetooth as the only connection type, with the Recon2 option
 * and text resources, after clearing earlier entries.
 */
using System.Windows.Forms;
using QUADATIA.CommunicationLibrary.Properties;

namespace QUADATIA.CommunicationLibrary
{
    public class Recon_2 : InitHpcType
    {

        public override void Init()
        {
            ConnectTypes.Clear();
            ConnectTypes.Add(ConnectType.BlueTooth);
            Options = Resources.HPC_Recon2;
            Txt_Options = Resources.Txt_HPC_Recon2;
        }
    }
}
