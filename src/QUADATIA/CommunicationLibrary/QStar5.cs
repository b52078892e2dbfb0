/*
 * QStar5 preset: after the base defaults run, it sets the name, Q5 controller type, BlueStar OEM
 * and the same Q5 resources the Q series uses; the connection list stays empty and all flags stay
 * false.
 */
using QUADATIA.CommunicationLibrary.Properties;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// 蓝宙Q5控制器。
    /// </summary>
    public class QStar5:HpcType
    {
        public QStar5()
        {
            ConnectTypes.Clear();
            
            IsHaveSerial = false;
            HpcName = "QStar_5";
            QUADATIAType = GpsCfg.QUADATIA_Type.Q5;
            OEMType = GpsCfg.OEM_Type.BlueStar;
            HpcImage = Resources.HPC_Q5;
            HpcDescription = Resources.Txt_HPC_Q5;
        }
    }
}
