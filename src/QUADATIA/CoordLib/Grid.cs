using System;

namespace QUADATIA.CoordLib
{
    /// <summary>
    /// 格网改正: reads a correction from a grid file through the binary grid readers
    /// (Interpolation_1D for one value, Interpolation_2D for an east/north pair).
    /// </summary>
    public static class Grid
    {
        /// <summary>格网文件格式 (the values of QUADATIAGridPar.Model)</summary>
        public static class FileModel
        {
            /// <summary>ZGF, scrambled nodes</summary>
            public const int Ascii = 1;
            /// <summary>GGF</summary>
            public const int StandGroGrid = 2;
            /// <summary>BIN</summary>
            public const int BinGrid = 3;
            /// <summary>GRD</summary>
            public const int GrdGrid = 4;
        }

        /// <summary>
        /// 格网值 at latitude B and longitude L (radians); 0 where the grid gives none.
        /// </summary>
        public static double GridFixHeight(QUADATIAGridPar par, double B, double L)
        {
            Interpolation_1D grid = new Interpolation_1D(B * 180 / Math.PI, L * 180 / Math.PI, par.FilePath);
            return grid.doInterpolation() == 0 ? grid.getShift_value1() : 0;
        }

        /// <summary>
        /// 平面格网改正 at north x and east y: dY (east) and dX (north) in metres; returns −1
        /// where the grid gives none.
        /// </summary>
        public static double GridFixXY(QUADATIAGridPar par, double x, double y, ref double dY, ref double dX)
        {
            Interpolation_2D grid = new Interpolation_2D(y, x, par.FilePath);
            if (grid.doInterpolation() != 0)
                return -1;
            dY = grid.getShift_value_E();
            dX = grid.getShift_value_N();
            return 0;
        }
    }
}
