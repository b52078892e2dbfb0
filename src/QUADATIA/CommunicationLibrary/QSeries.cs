/*
 * Q series preset: after the base defaults run, it sets the OEM, controller type, name, and the Q5
 * picture and description from resources; the connection list stays empty and all flags stay
 * false.
 */
using QUADATIA.CommunicationLibrary.Properties;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// 和芯星通Q系列控制器。
    /// </summary>
    public class Qseries:HpcType
    {
        public Qseries()
        {
            ConnectTypes.Clear();
            OEMType = GpsCfg.OEM_Type.Unicoq;
            QUADATIAType = GpsCfg.QUADATIA_Type.Q_Series;
            HpcName = "Q_Series_UB162";
            HpcImage = Resources.HPC_Q5;
            HpcDescription = Resources.Txt_HPC_Q5;
        }
    }
}
