/*
 * Holds one base station record with its ID, reference type and position. The constructor creates
 * both coordinate objects, so neither starts null.
 */
namespace QUADATIA.CommunicationLibrary
{
    public class BasePoint
    {
        public bool valid;
        public bool IsBLH;
        public QUADATIA.Data.XYZ posXYZ;
        public QUADATIA.Data.BLH posBLH;
        public RefType BaseType;
        public char[] ID;
        public BasePoint()
        {
            // ID starts as a five-character buffer of null characters.
            ID = new char[5];
            posXYZ = new QUADATIA.Data.XYZ();
            posBLH=new QUADATIA.Data.BLH();
        }
    }
}
