using QUADATIA.CommunicationLibrary;

namespace QUADATIA.CommunicationLibrary
{
    /// <summary>
    /// ZHD协议
    /// </summary>
    public partial class ProtocolQuadatiaGps: Protocol<QuadatiaGpsData>
    {
    }
}
