/*
 * Represents a control point with a name, an x/y/h coordinate, a code and an order, and turns it
 * into one text line and back. ToString joins the five fields with one repeated separator string,
 * formatting each coordinate through Trans.DoubleToString with a single shared format. TryParse
 * splits a line on commas and fills the fields in the same order, so the collection can write
 * points with one and read them back with the other.
 */
namespace BrabeRo.Data
{
    using OJZVkWTk3hafWeRoPK;
    using QUADATIA.Data;
    using QUADATIA.CommunicationLibrary;
    using System;

    public class TSControlPoint : TSHDPoint
    {
        public override object Clone()
        {
            // Only name, coordinate, code and order are copied into the fresh instance; any other
            // member set on TSHDPoint is not carried over.
            TSControlPoint p = new TSControlPoint();
            p.PointName = this.PointName;
            p.Xyh = this.Xyh;
            p.Code = this.Code;
            p.Order = this.Order;
            return p;
        }

        public override string ToString()
        {
            // Eleven slots: the five fields at even indices 0 to 10, with the same separator
            // string at each odd index between them.
            string[] strArray = new string[11];
            strArray[0] = this.PointName;
            strArray[1] = NyFjhnlPZrdsEJTOBm.N2C8J3mwUl(0x51a);
            strArray[2] = Trans.DoubleToString(this.Xyh.x, NyFjhnlPZrdsEJTOBm.N2C8J3mwUl(0x520));
            strArray[3] = NyFjhnlPZrdsEJTOBm.N2C8J3mwUl(0x51a);
            strArray[4] = Trans.DoubleToString(this.Xyh.y, NyFjhnlPZrdsEJTOBm.N2C8J3mwUl(0x520));
            strArray[5] = NyFjhnlPZrdsEJTOBm.N2C8J3mwUl(0x51a);
            strArray[6] = Trans.DoubleToString(this.Xyh.h, NyFjhnlPZrdsEJTOBm.N2C8J3mwUl(0x520));
            strArray[7] = NyFjhnlPZrdsEJTOBm.N2C8J3mwUl(0x51a);
            strArray[8] = this.Code.ToString();
            strArray[9] = NyFjhnlPZrdsEJTOBm.N2C8J3mwUl(0x51a);
            strArray[10] = this.Order;
            return string.Concat(strArray);
        }

        public static bool TryParse(int version, string line, out TSControlPoint newHDPoint)
        {
            newHDPoint = new TSControlPoint();
            // Fields are positional: 0 is the name, 1 to 3 are x, y and h, 4 is the code and 5 is
            // the order; anything past index 5 is ignored.
            string[] strArray = line.Split(new char[] { ',' });
            try
            {
                newHDPoint.PointName = strArray[0];
                newHDPoint.Xyh.x = Trans.ParseDouble(strArray[1]);
                newHDPoint.Xyh.y = Trans.ParseDouble(strArray[2]);
                newHDPoint.Xyh.h = Trans.ParseDouble(strArray[3]);
                // Code and order are optional, so a line such as P1,10,20,5 yields a point with
                // only its name and coordinate set.
                if (strArray.Length > 4)
                {
                    newHDPoint.Code = strArray[4];
                }
                if (strArray.Length > 5)
                {
                    newHDPoint.Order = strArray[5];
                }
                return true;
            }
            catch
            {
                // Fewer than four fields or an unparsable coordinate lands here; newHDPoint is
                // still assigned but may be partly filled, so callers must check the result.
                return false;
            }
        }
    }
}
