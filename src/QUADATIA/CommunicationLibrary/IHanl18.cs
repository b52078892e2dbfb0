/*
 * Sets this model's device settings: USB as the only connection type, with the Q5 option and text
 * resources.
 */
using System.Windows.Forms;
using QUADATIA.CommunicationLibrary.Properties;

namespace QUADATIA.CommunicationLibrary
{
    public class Ihanl18 : InitHpcType
    {
        public override void Init()
        {
            ConnectTypes.Clear();
            ConnectTypes.Add(ConnectType.USB);
            Options = Resources.HPC_Q5;
            Txt_Options = Resources.Txt_HPC_Q5;
        }
    }
}
