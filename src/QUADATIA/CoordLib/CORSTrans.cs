/*
 * Moves a cartesian point into another frame: Coord.XtoB splits it into B, L, H, an optional
 * grid-based height correction rebuilds it with a new H, and one Bursa transform built by getPar
 * from datumPar.SPs and par2 is applied last. GetShiftedAntennaPostion and GetShift run the same
 * steps, but sample the grid at RoverB/RoverL or at the point's own B/L respectively. The height
 * step runs only when datumPar.HeightModel is SaHeightFitMo, and GetGridHeight writes the grid
 * format and path into datumPar.pHFixGrid as it goes.
 */
using System;
using System.IO;
using QUADATIA.Algorithm;

namespace QUADATIA.CoordLib
{
    public class CORSTrans
    {
        /// <summary>
        /// Returns 1 with the result in X1..Z1, or -1 if any step throws. The outs start as X0..Z0,
        /// so they are set on every path, and on -1 they may hold the input or a part-finished
        /// point.
        /// </summary>
        public static int GetShiftedAntennaPostion(string apppath, double A84, double F84, double A54, double F54, QUADATIADatumPar datumPar, double X0, double Y0, double Z0, double RoverB, double RoverL, out double X1, out double Y1, out double Z1, QUADATIASevenPar par2)
        {
            X1 = X0;
            Y1 = Y0;
            Z1 = Z0;

            double X, Y, Z;
            double B, L, H;

            try
            {
                X = X0;
                Y = Y0;
                Z = Z0;

                B = 0;
                L = 0;
                H = 0;

                Coord.XtoB(A84, F84, X, Y, Z, ref B, ref L, ref H);
                if (datumPar.HeightModel == (int)HeightModel.SaHeightFitMo)
                {
                    double HG54 = GetGridHeight(datumPar, RoverB, RoverL, apppath);
                    double HG84 = BtoGridHeight(datumPar, A54, F54, X, Y, Z);

                    // E.g. H = 100, HG84 = 105 and HG54 = 30 give h = 30 + 5 = 35, so H becomes 65
                    // before the point is rebuilt with A84/F84.
                    double h = HG54 + (HG84 - H);

                    H -= h;

                    Coord.BtoX(A84, F84, B, L, H, ref X, ref Y, ref Z);

                    X1 = X;
                    Y1 = Y;
                    Z1 = Z;
                }

                // Without the height step X1..Z1 still equal X0..Z0, so this Bursa step is the
                // only change.
                QUADATIASevenPar par = getPar(datumPar.SPs, par2);

                Coord.XtoX(Coord.ConvertEnum.Bursa, par, ref X1, ref Y1, ref Z1);

            }
            catch (Exception)
            {
                return -1;
            }

            return 1;
        }

        /// <summary>
        /// Same steps and return codes as GetShiftedAntennaPostion, but the grid is sampled at the
        /// B, L of the point itself.
        /// </summary>
        public static int GetShift(string apppath, double A, double F, double A1, double F1, QUADATIADatumPar datumPar, double X0, double Y0, double Z0, out double X1, out double Y1, out double Z1, QUADATIASevenPar par2)
        {
            X1 = X0;
            Y1 = Y0;
            Z1 = Z0;

            double X, Y, Z;
            double B, L, H;

            try
            {
                X = X0;
                Y = Y0;
                Z = Z0;

                B = 0;
                L = 0;
                H = 0;

                Coord.XtoB(A, F, X, Y, Z, ref B, ref L, ref H);
                if (datumPar.HeightModel == (int)HeightModel.SaHeightFitMo)
                {
                    double HG54 = GetGridHeight(datumPar, B, L, apppath);
                    double HG84 = BtoGridHeight(datumPar, A1, F1, X, Y, Z);

                    double h = HG54 + (HG84 - H);

                    H -= h;

                    Coord.BtoX(A, F, B, L, H, ref X, ref Y, ref Z);

                    X1 = X;
                    Y1 = Y;
                    Z1 = Z;
                }

                QUADATIASevenPar par = getPar(datumPar.SPs, par2);

                Coord.XtoX(Coord.ConvertEnum.Bursa, par, ref X1, ref Y1, ref Z1);
            }
            catch (Exception)
            {
                return -1;
            }

            return 1;
        }

        /// <summary>
        /// Reading a parameter set as the map X → T + I·X, M and TT are the matrix and offset of X
        /// → I2⁻¹(T1 + I1·X − T2). The seven values are then read back out of M and TT.
        /// </summary>
        private static QUADATIASevenPar getPar(QUADATIASevenPar par1, QUADATIASevenPar par2)
        {
            QUADATIASevenPar par = new QUADATIASevenPar();
            Matrix I1 = GetIMatrix(par1);
            Matrix I2 = GetIMatrix(par2);

            Matrix M = I2.InvertGaussJordan() * I1;

            Matrix T1 = GetTMatrix(par1);
            Matrix T2 = GetTMatrix(par2);

            Matrix TT = I2.InvertGaussJordan() * (T1 - T2);

            par.DX = TT[0, 0];
            par.DY = TT[1, 0];
            par.DZ = TT[2, 0];

            // Each rotation averages two opposite off-diagonals in GetIMatrix's layout. There
            // I[1,2] = WX and I[2,1] = −WX, so (M[1,2] − M[2,1]) / 2 returns WX and any symmetric
            // part cancels.
            par.WX = (M[1, 2] - M[2, 1]) / 2.0;
            par.WY = (0 - M[0, 2] + M[2, 0]) / 2.0;
            par.WZ = (0 - M[1, 0] + M[0, 1]) / 2.0;

            // This is the mean diagonal minus one, in parts per million: 1.000002 on each diagonal
            // entry gives K = 2.
            par.K = ((M[0, 0] + M[1, 1] + M[2, 2]) / 3.0 - 1) * 1000000;

            return par;
        }

        private static Matrix GetIMatrix(QUADATIASevenPar par)
        {
            Matrix I = new Matrix(3, 3);
            I[0, 0] = 1 + par.K * 0.000001;
            I[0, 1] = par.WZ;
            I[0, 2] = -par.WY;

            I[1, 0] = -par.WZ;
            I[1, 1] = 1 + par.K * 0.000001;
            I[1, 2] = par.WX;

            I[2, 0] = par.WY;
            I[2, 1] = -par.WX;
            I[2, 2] = 1 + par.K * 0.000001;

            return I;
        }

        private static Matrix GetTMatrix(QUADATIASevenPar par)
        {
            Matrix T = new Matrix(3, 1);
            T[0, 0] = par.DX;
            T[1, 0] = par.DY;
            T[2, 0] = par.DZ;

            return T;
        }

        /// <summary>
        /// Returns 0.0 unless the model is the fit model, the name has over four characters and a
        /// dot past its first, and a file is found. A null name throws into the callers' catch.
        /// </summary>
        private static double GetGridHeight(QUADATIADatumPar par, double B, double L, string apppath)
        {
            double H = 0;
            if (par.HeightModel == (int)HeightModel.SaHeightFitMo)
            {
                if (par.HGridFile != "" && par.HGridFile.Length > 4 && par.HGridFile.IndexOf('.') > 0)
                {
                    // The match is case-insensitive, so "geoid.ggf" picks GHD_Format; any other
                    // extension leaves Model as it was.
                    switch (par.HGridFile.Substring(par.HGridFile.Length - 3, 3).ToUpper())
                    {
                        case "ZGF":
                            par.pHFixGrid.Model = (int)GridModel.QUADATIA_Format;
                            break;
                        case "GGF":
                            par.pHFixGrid.Model = (int)GridModel.GHD_Format;
                            break;
                        case "BIN":
                            par.pHFixGrid.Model = (int)GridModel.BIN_Format;
                            break;
                        case "GRD":
                            par.pHFixGrid.Model = (int)GridModel.GRD_Format;
                            break;
                    }

                    // GeoPath is tried before data. If neither has the file, FilePath keeps its
                    // earlier value and is still used below if that file exists.
                    if (File.Exists(apppath + "\\GeoPath\\" + par.HGridFile))
                    {
                        par.pHFixGrid.FilePath = apppath + "\\GeoPath\\" + par.HGridFile;
                    }
                    else if (File.Exists(apppath + "\\data\\" + par.HGridFile))
                    {
                        par.pHFixGrid.FilePath = apppath + "\\data\\" + par.HGridFile;
                    }
                    if (File.Exists(par.pHFixGrid.FilePath))
                    {
                        H = Grid.GridFixHeight(par.pHFixGrid, B, L);

                        return H;
                    }
                }
            }

            return 0.0;
        }

        /// <summary>
        /// Passes the point through par.SPs with par.ConvertModel, then returns only the H of its
        /// B, L, H on A, F; B and L are dropped.
        /// </summary>
        private static double BtoGridHeight(QUADATIADatumPar par, double A, double F, double X, double Y, double Z)
        {
            double X1 = X;
            double Y1 = Y;
            double Z1 = Z;


            double B = 0;
            double L = 0;
            double H = 0;

            Coord.XtoX((Coord.ConvertEnum)par.ConvertModel, par.SPs, ref X1, ref Y1, ref Z1);

            Coord.XtoB(A, F, X1, Y1, Z1, ref B, ref L, ref H);

            return H;
        }
    }
}
