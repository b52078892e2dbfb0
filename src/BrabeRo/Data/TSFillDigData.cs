/*
 * Pairs a surveyed point with its design coordinates and converts it to and from a comma-separated
 * line. ToString writes the name, design X/Y/H, design-minus-measured differences, code and order,
 * and TryParse reads that layout back by subtracting the differences from the design values.
 */
using System;
using System.Linq;
using QUADATIA.Data;
using QUADATIA.CommunicationLibrary;

namespace BrabeRo.Data
{
    //碎步点格式
    public class TSFillDigData : TSHDPoint
    {
        //设计X Y H
        public XYH XyhDesign;

        public TSFillDigData()
        {
        }

        //设计值与测量值之差
        public XYH XyhDelta
        {
            get
            {
                // Each component is design minus measured, e.g. design h 10.50 and measured h
                // 10.20 give 0.30.
                var delta = default(XYH);
                delta.x = XyhDesign.x - Xyh.x;
                delta.y = XyhDesign.y - Xyh.y;
                delta.h = XyhDesign.h - Xyh.h;
                return delta;
            }
        }

        public override string ToString()
        {
            // Nine fields with eight commas between them; a null Code or Order becomes empty in
            // string.Concat.
            var buf = new string[17];
            //点名
            buf[0] = PointName;
            buf[1] = ",";
            buf[2] = Trans.DoubleToString(XyhDesign.x, "f2");
            buf[3] = ",";
            buf[4] = Trans.DoubleToString(XyhDesign.y, "f2");
            buf[5] = ",";
            buf[6] = Trans.DoubleToString(XyhDesign.h, "f2");
            buf[7] = ",";
            //X差,Y差,H差
            buf[8] = Trans.DoubleToString(XyhDelta.x, "f2");
            buf[9] = ",";
            buf[10] = Trans.DoubleToString(XyhDelta.y, "f2");
            buf[11] = ",";
            buf[12] = Trans.DoubleToString(XyhDelta.h, "f2");
            buf[13] = ",";
            //编码 序数
            buf[14] = Code;
            buf[15] = ",";
            buf[16] = Order;
            return string.Concat(buf);
        }

        public static bool TryParse(int version, string line, out TSFillDigData fdp)
        {
            // Created before the try, so a false result still hands back a partly filled object.
            fdp = new TSFillDigData();
            // With fewer than seven fields an index throws, which the catch turns into false.
            var s = line.Split(new[] { ',' });
            try
            {
                fdp.PointName = s[0];
                //计算设计值
                fdp.XyhDesign.x = Trans.ParseDouble(s[1]);
                fdp.XyhDesign.y = Trans.ParseDouble(s[2]);
                fdp.XyhDesign.h = Trans.ParseDouble(s[3]);
                //差值
                fdp.Xyh.x = fdp.XyhDesign.x - Trans.ParseDouble(s[4]);
                fdp.Xyh.y = fdp.XyhDesign.y - Trans.ParseDouble(s[5]);
                fdp.Xyh.h = fdp.XyhDesign.h - Trans.ParseDouble(s[6]);
                //编码
                if (s.Length > 7)
                    fdp.Code = s[7];
                if (s.Length > 8)
                    fdp.Order = s[8];

                return true;
            }
            catch { return false; }
        }
    }
}
