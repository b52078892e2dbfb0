using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace QUADATIA.CoordLib
{
    /// <summary>
    /// 坐标系统文件读取: the ellipsoid table (Ellipse.csv), .dam datum files and grid headers.
    /// </summary>
    public static class DatumReader
    {
        /// <summary>
        /// Reads "name,a,1/f" lines; lines whose numbers do not parse (a title row) are skipped.
        /// </summary>
        public static QUADATIAEllipse[] ReadEllipses(string path)
        {
            List<QUADATIAEllipse> list = new List<QUADATIAEllipse>();
            foreach (string line in File.ReadAllLines(path))
            {
                string[] s = line.Split(',');
                double a, f;
                if (s.Length >= 3 && double.TryParse(s[1], NumberStyles.Float, CultureInfo.InvariantCulture, out a)
                    && double.TryParse(s[2], NumberStyles.Float, CultureInfo.InvariantCulture, out f))
                    list.Add(new QUADATIAEllipse { Name = s[0].Trim(), A = a, F = f });
            }
            return list.ToArray();
        }

        /// <summary>
        /// Reads a .dam file; ok tells whether it was read. The grid files it names are looked
        /// for in geoPath, and their headers read.
        /// </summary>
        public static QUADATIADatumPar ReadDatumPar(string path, ref bool ok, string geoPath)
        {
            QUADATIADatumPar datumPar = new QUADATIADatumPar();
            try
            {
                using (StreamReader r = new StreamReader(path))
                    datumPar.DataTextOut(null, r, false);
                GetXYGridHead(geoPath, ref datumPar);
                GetHGridHead(geoPath, ref datumPar);
                if (datumPar.XYGridFile2 != "")
                    datumPar.pXYGrid2.FilePath = Path.Combine(geoPath, datumPar.XYGridFile2);
                ok = true;
            }
            catch (Exception)
            {
                ok = false;
                datumPar = new QUADATIADatumPar();
            }
            return datumPar;
        }

        /// <summary>平面格网文件头</summary>
        public static void GetXYGridHead(string folder, ref QUADATIADatumPar datumPar)
        {
            ReadHead(folder, datumPar.XYGridFile, datumPar.pXYGrid);
        }

        /// <summary>高程格网文件头</summary>
        public static void GetHGridHead(string folder, ref QUADATIADatumPar datumPar)
        {
            ReadHead(folder, datumPar.HGridFile, datumPar.pHFixGrid);
        }

        /// <summary>
        /// The 48-byte header of a grid file: west, east, south, north, column and row spacing.
        /// </summary>
        private static void ReadHead(string folder, string name, QUADATIAGridPar grid)
        {
            if (string.IsNullOrEmpty(name))
                return;
            string path = Path.Combine(folder, name);
            grid.Name = name;
            grid.FilePath = path;
            if (!File.Exists(path))
                return;
            using (BinaryReader r = new BinaryReader(File.OpenRead(path)))
            {
                grid.GLOMN = r.ReadDouble();
                grid.GLOMX = r.ReadDouble();
                grid.GLAMN = r.ReadDouble();
                grid.GLAMX = r.ReadDouble();
                grid.DLO = r.ReadDouble();
                grid.DLA = r.ReadDouble();
            }
            grid.NLO = (int)Math.Round((grid.GLOMX - grid.GLOMN) / grid.DLO) + 1;
            grid.NLA = (int)Math.Round((grid.GLAMX - grid.GLAMN) / grid.DLA) + 1;
        }
    }
}
