/*
 * Extends GpsData with a supplier identifier and a request-type byte.
 */
namespace  QUADATIA.CommunicationLibrary
{
    public class ProtocolISuiteData:GpsData
    {
        public byte[] SupplierId;
        public byte NetAskType;

        public ProtocolISuiteData()
        {
            // Starts as two zero bytes.
            SupplierId = new byte[2];
            NetAskType = 0x30;
           
        }
    }
}
