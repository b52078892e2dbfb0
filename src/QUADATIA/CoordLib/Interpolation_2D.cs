/*
 * Interpolates an east and a north shift at one point from a binary grid holding a pair of doubles
 * per node, with the same header and 4×4 B-spline stencil as Interpolation_1D. doInterpolation
 * opens fileName, has loadArrays fill ff and nc, reads 16 east and 16 north values, and runs
 * BSplineInterpolation once per component with the same ff. The results are kept for
 * getShift_value_E and getShift_value_N. Values are used as read, with no offset table, and east
 * is not wrapped into 0..360.
 */
using System;
using System.IO;

namespace QUADATIA.CoordLib
{
    public class Interpolation_2D
    {
        string fileName;
        double shiftEast;
        double shiftNorth;
        double north;
        double east;

        protected long[] nc;
        protected double[] ff;

        /// <summary>
        /// Returns 0 with ff and nc filled, or -1 on a short header or a point within one step of
        /// an edge. East is checked against cenem..nl and north against cennl..em.
        /// </summary>
        protected int loadArrays(BinaryReader fs)
        {
            double wi, hi;
            long stcol, strow, fwi;
            double cennl, nl, cenem, em;

            try
            {
                fs.BaseStream.Seek(0, SeekOrigin.Begin);
                cenem = fs.ReadDouble();
                nl = fs.ReadDouble();
                cennl = fs.ReadDouble();
                em = fs.ReadDouble();
                wi = fs.ReadDouble();
                hi = fs.ReadDouble();
            }
            catch (IOException)
            {
                return -1;
            }

            // As in the 1D reader, a 0.05 tolerance is added here, so a span that divides to
            // just under a whole number still yields the full node count per row.
            fwi = (long)((nl - cenem) / wi + 1.05);

            if ((east <= cenem + wi) || (east >= nl - wi) || (north <= cennl + hi) || (north >= em - hi))
            {
                return -1;
            }

            stcol = Math.Abs((long)((east - cenem) / wi));
            strow = Math.Abs((long)((north - cennl) / hi));

            double sec_x, sec_y;

            sec_x = cenem + stcol * wi;
            sec_y = cennl + strow * hi;

            // E.g. north 21.1 with cennl 20 and hi 0.25 gives strow 4, a corner at 21.0 and sec_y
            // 0.4.
            sec_x = (east - sec_x) / wi;
            sec_y = (north - sec_y) / hi;
            ff[1] = 1.0;
            ff[2] = sec_x;
            ff[3] = sec_x * sec_x;
            ff[4] = sec_x * sec_x * sec_x;
            ff[5] = sec_y;
            ff[6] = sec_x * sec_y;
            ff[7] = sec_x * sec_x * sec_y;
            ff[8] = sec_x * sec_x * sec_x * sec_y;
            ff[9] = sec_y * sec_y;
            ff[10] = sec_x * sec_y * sec_y;
            ff[11] = sec_x * sec_x * sec_y * sec_y;
            ff[12] = sec_x * sec_x * sec_x * sec_y * sec_y;
            ff[13] = sec_y * sec_y * sec_y;
            ff[14] = sec_x * sec_y * sec_y * sec_y;
            ff[15] = sec_x * sec_x * sec_y * sec_y * sec_y;
            ff[16] = sec_x * sec_x * sec_x * sec_y * sec_y * sec_y;

            // This is the same 1-based row-major stencil as in Interpolation_1D, with nc[6] as the
            // cell's lower-left node; setting it first changes nothing.
            nc[6] = strow * fwi + stcol + 1;
            nc[1] = (strow - 1) * fwi + stcol;
            nc[2] = (strow - 1) * fwi + stcol + 1;
            nc[3] = (strow - 1) * fwi + stcol + 2;
            nc[4] = (strow - 1) * fwi + stcol + 3;
            nc[5] = strow * fwi + stcol;
            nc[7] = strow * fwi + stcol + 2;
            nc[8] = strow * fwi + stcol + 3;
            nc[9] = (strow + 1) * fwi + stcol;
            nc[10] = (strow + 1) * fwi + stcol + 1;
            nc[11] = (strow + 1) * fwi + stcol + 2;
            nc[12] = (strow + 1) * fwi + stcol + 3;
            nc[13] = (strow + 2) * fwi + stcol;
            nc[14] = (strow + 2) * fwi + stcol + 1;
            nc[15] = (strow + 2) * fwi + stcol + 2;
            nc[16] = (strow + 2) * fwi + stcol + 3;

            return 0;
        }

        public Interpolation_2D(double cEast, double cNorth, string cfileName)
        {
            nc = new long[17];
            ff = new double[17];
            north = cNorth;
            east = cEast;
            fileName = cfileName;
        }

        public double getShift_value_E()
        {
            double sv = shiftEast;
            return sv;
        }
        public double getShift_value_N()
        {
            double sv = shiftNorth;
            return sv;
        }

        /// <summary>
        /// Returns 0 with both shifts set, or -1 for an out-of-range point, a no-data node or an
        /// IOException inside the try. The file is opened before the try, so an open failure throws
        /// to the caller, as do exceptions other than IOException.
        /// </summary>
        public int doInterpolation()
        {
            int iret = 0;
            double[] dist = new double[17];
            double[] dist2 = new double[17];
            double read_data = 0;
            int flag = 0;

            FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            BinaryReader fs = new BinaryReader(fileStream);

            try
            {
                if ((iret = loadArrays(fs)) != 0)
                {
                    fs.Close();
                    return -1;
                }
                for (int i = 1; i <= 16; i++)
                {
                    // Node n's pair starts at byte 48 + (n − 1)·16, east first and north 8 bytes
                    // on; e.g. node 10 is read at bytes 192 and 200.
                    fs.BaseStream.Seek(nc[i] * 16 - 16 + 48, SeekOrigin.Begin);
                    read_data = fs.ReadDouble();
                    // Truncation decides the marker: 999.7 counts, while 1000.0 and −999.0 do not.
                    if ((int)read_data == 999)
                    {
                        flag = -1;
                    }
                    dist[i] = read_data;


                    fs.BaseStream.Seek(nc[i] * 16 - 8 + 48, SeekOrigin.Begin);
                    read_data = fs.ReadDouble();
                    if ((int)read_data == 999)
                    {
                        flag = -1;
                    }
                    dist2[i] = read_data;
                }
                // Both components of all 16 nodes are checked, and one marker in either fails the
                // whole point.
                if (flag != 0)
                {
                    fs.Close();
                    return -1;
                }

                // One instance serves both passes, and each result is taken right after its own
                // pass.
                BSplineInterpolation bsInt = new BSplineInterpolation();
                bsInt.doBSInterpolation(ff, dist);
                shiftEast = bsInt.getShift_value();

                bsInt.doBSInterpolation(ff, dist2);
                shiftNorth = bsInt.getShift_value();

            }
            catch (IOException)
            {
                 return -1;
            }
            finally
            {
                fs.Close();
            }
            return 0;
        }


        double NearestValue(double[] cc, double[] vv)
        {
            double io = cc[2];
            double q1 = cc[5];
            double p1;
            if (io > 0.5)
            {
                if (q1 > 0.5)
                {
                    p1 = vv[11];
                }
                else
                {
                    p1 = vv[7];
                }
            }
            else
            {
                if (q1 > 0.5)
                {
                    p1 = vv[10];
                }
                else
                {
                    p1 = vv[6];
                }
            }
            return p1;
        }

        double BilinearValue(double[] bb, double[] qq)
        {
            double vr4 = bb[2];
            double er = bb[5];

            double aa = qq[6];
            double fr = qq[7];
            double wp4 = qq[10];
            double wf = qq[11];

            double B_value = aa + (fr - aa) * vr4 + (wp4 - aa) * er + (aa - fr - wp4 + wf) * vr4 * er;

            return B_value;
        }


    }
}
