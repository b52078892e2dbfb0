/*
 * Interpolates one value at a latitude and longitude from a binary grid of doubles, using a 4×4
 * B-spline stencil. doInterpolation reads a seed and a flag from the file's last 16 bytes and may
 * build an offset table from them. loadArrays then reads the 48-byte header, checks the point, and
 * fills ff with powers of its position in the cell and nc with the 16 surrounding node numbers.
 * The nodes are read, corrected by the offsets, checked for no-data markers and passed with ff to
 * BSplineInterpolation, whose result getShift_value1 returns.
 */
using System;
using System.IO;

namespace QUADATIA.CoordLib
{
    public class Interpolation_1D
    {
        /// <summary>
        /// When set, this reader is used instead of opening fileName, and it is closed at the end
        /// of doInterpolation like any other reader.
        /// </summary>
        public BinaryReader memfs;
        double[] offsets;
        double latitude;
        double longitude;
        string fileName;
        double shiftValue;
        /// <summary>
        /// Both arrays are used from index 1 to 16; index 0 is never read.
        /// </summary>
        protected long[] nc;
        protected double[] ff;
        public Interpolation_1D(double cphi, double cla, string cfileName)
        {
            memfs = null;

            offsets = new double[100];

            nc = new long[17];
            ff = new double[17];
            latitude = cphi;
            longitude = cla;
            fileName = cfileName;
        }

        public double getShift_value1()
        {
            double sv = shiftValue;
            return sv;
        }

        /// <summary>
        /// The header is six doubles from byte 0, read as cenem, nl, cennl, em, wi, hi. Longitude
        /// spans cenem..nl in steps of wi and latitude spans cennl..em in steps of hi. Returns 0,
        /// or -1 on a short header or a point too near an edge.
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
            catch
            {
                return -1;
            }

            // Wraps by one step of 360 and rewrites the field, so later calls see the wrapped
            // value.
            if (longitude < 0)
            {
                longitude += 360;
            }
            else if (longitude > 360)
            {
                longitude -= 360;
            }

            if (cenem < 0)
            {
                cenem += 360;
                nl += 360;
                // A grid across 0° now ends above 360°, so an east longitude inside it moves too.
                if (longitude < cenem)
                    longitude += 360;
            }

            // E.g. cenem 100, nl 110, wi 0.5: 20 + 1.05 truncates to 21 nodes.
            fwi = (long)((nl - cenem) / wi + 1 + 0.05);

            // Strict bounds leave room for the stencil, which takes one row and column before the
            // cell and two after. With cenem 100 and wi 0.5, longitude must exceed 100.5.
            if ((longitude <= cenem + wi) || (longitude >= nl - wi) || (latitude <= cennl + hi) || (latitude >= em - hi))
            {
                return -1;
            }

            stcol = Math.Abs((long)((longitude - cenem) / wi));
            strow = Math.Abs((long)((latitude - cennl) / hi));

            double sec_x, sec_y;

            sec_x = cenem + stcol * wi;
            sec_y = cennl + strow * hi;

            // E.g. longitude 102.3, cenem 100, wi 0.5 give stcol 4, a corner at 102 and sec_x 0.6.
            // The fraction always falls in [0,1).
            sec_x = (longitude - sec_x) / wi;
            sec_y = (latitude - sec_y) / hi;

            // ff[1 + i + 4j] = sec_x^i · sec_y^j for i and j from 0 to 3.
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

            // Node numbers are 1-based and row-major. Stencil row k (0..3) is strow − 1 + k and
            // spans columns stcol − 1 to stcol + 2, so nc[6] is the cell's lower-left node and
            // nc[7], nc[10], nc[11] are its other corners.
            nc[1] = (strow - 1) * fwi + stcol;
            nc[2] = (strow - 1) * fwi + stcol + 1;
            nc[3] = (strow - 1) * fwi + stcol + 2;
            nc[4] = (strow - 1) * fwi + stcol + 3;
            nc[5] = strow * fwi + stcol;
            nc[6] = strow * fwi + stcol + 1;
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

        /// <summary>
        /// Returns 0 with shiftValue set, or -1 for a missing file, an out-of-range point, a
        /// no-data node or any exception. On -1, shiftValue keeps its earlier value.
        /// </summary>
        public int doInterpolation()
        {
            int iret = 0;
            double[] dist = new double[17];
            double read_data = 0;
            int flag = 0;
            BinaryReader fs;
            if (memfs != null)
            {
                fs = memfs;
            }
            else
            {
                if (!File.Exists(fileName))
                {
                    return -1;
                }
                FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                fs = new BinaryReader(fileStream);
            }

            try
            {
                fs.BaseStream.Seek(fs.BaseStream.Length - 16, SeekOrigin.Begin);
                double seed = fs.ReadDouble();
                double ex = fs.ReadDouble();

                rand.r = seed;
                // A fresh zero table is made on each call, so nothing is subtracted unless the
                // flag is 1. In that case rand.r is seeded first and 100 draws fill the table.
                offsets = new double[100];
                if (ex == 1)
                {
                    for (int j = 0; j < 100; j++)
                    {
                        offsets[j] = rand.NextInt(99999);
                    }
                }

                // An out-of-range point returns -1, as Interpolation_2D does.
                if ((iret = loadArrays(fs)) != 0)
                {
                    return -1;
                }
                for (int i = 1; i <= 16; i++)
                {
                    // Node n is at byte 48 + (n − 1)·8, with offset offsets[(n − 1) % 100]; e.g.
                    // node 205 is at byte 1680 with offsets[4].
                    fs.BaseStream.Seek((nc[i] - 1) * 8 + 48, SeekOrigin.Begin);
                    read_data = fs.ReadDouble();
                    read_data = read_data - offsets[(nc[i] - 1) % 100];

                    // A value rounding to 999, such as 998.6, or exactly −999.999 marks missing
                    // data. All 16 nodes are read before the flag is acted on.
                    if ((Math.Round(read_data) == 999) || (read_data == -999.999))
                    {
                        flag = -1;
                    }
                    dist[i] = read_data;
                }
                if (flag != 0)
                {
                    fs.Close();
                    return -1;
                }

                BSplineInterpolation bsInt = new BSplineInterpolation();
                bsInt.doBSInterpolation(ff, dist);

                shiftValue = bsInt.getShift_value();
            }
            catch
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
