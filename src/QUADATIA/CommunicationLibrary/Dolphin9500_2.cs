/*
 * Sets this model's device settings: Bluetooth and USB as connection types, plus its option and
 * text resources, clearing earlier entries first.
 */
using System.Windows.Forms;
using QUADATIA.CommunicationLibrary.Properties;


namespace QUADATIA.CommunicationLibrary
{
    public class Dolphin9500_2 : InitHpcType
    {
        public  override void Init()
        {
            ConnectTypes.Clear();
            ConnectTypes.Add(ConnectType.BlueTooth);
            ConnectTypes.Add(ConnectType.USB);
            Options = Resources.HPC_HHP9500;
            Txt_Options = Resources.Txt_HPC_9500b;
        }
    }
}
