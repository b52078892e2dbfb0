/*
 * Subclasses GpsData with only an empty parameterless constructor, adding no fields or methods.
 */
using System.Windows.Forms;
using QUADATIA.Win32;

namespace QUADATIA.CommunicationLibrary
{
    // IT600数据类，储存IT600的卫星信息
    public class ProtocolSIRF_IT600Data : GpsData
    {
        public ProtocolSIRF_IT600Data()
        {
        }
    }
}
