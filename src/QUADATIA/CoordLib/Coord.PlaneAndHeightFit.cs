using System;

namespace QUADATIA.CoordLib
{
    public partial class Coord
    {
        #region 平面转换

        /// <summary>
        /// 四参数正算: x' = DX + K(x·cosT − y·sinT), y' = DY + K(x·sinT + y·cosT), as GetFourPar fits.
        /// </summary>
        public static void xtox(QUADATIAFourPar par, ref double x, ref double y)
        {
            double x0 = x;
            x = par.DX + par.K * (x0 * Math.Cos(par.T) - y * Math.Sin(par.T));
            y = par.DY + par.K * (x0 * Math.Sin(par.T) + y * Math.Cos(par.T));
        }

        public static void xtox_false(QUADATIAFourPar par, ref double x, ref double y)
        {
            double dx = (x - par.DX) / par.K, dy = (y - par.DY) / par.K;
            x = dx * Math.Cos(par.T) + dy * Math.Sin(par.T);
            y = -dx * Math.Sin(par.T) + dy * Math.Cos(par.T);
        }

        /// <summary>
        /// TGO 平面: the four-parameter transform about the source centroid (X0, Y0).
        /// </summary>
        public static void TGO_xtox(ZHDTGOFourPar par, ref double x, ref double y)
        {
            QUADATIAFourPar f = new QUADATIAFourPar { T = par.T, K = par.K };
            double u = x - par.X0, v = y - par.Y0;
            xtox(f, ref u, ref v);
            x = u + par.X0 + par.DX;
            y = v + par.Y0 + par.DY;
        }

        public static void TGO_xtox_false(ZHDTGOFourPar par, ref double x, ref double y)
        {
            QUADATIAFourPar f = new QUADATIAFourPar { T = par.T, K = par.K };
            double u = x - par.X0 - par.DX, v = y - par.Y0 - par.DY;
            xtox_false(f, ref u, ref v);
            x = u + par.X0;
            y = v + par.Y0;
        }

        /// <summary>
        /// 自由设站平面: rotate and scale about the source centroid (−X0, −Y0) onto the target
        /// centroid (DX, DY).
        /// </summary>
        public static void Free_xtox(QUADATIAFreeFourPar par, ref double x, ref double y)
        {
            QUADATIAFourPar f = new QUADATIAFourPar { DX = par.DX, DY = par.DY, T = par.T, K = par.K };
            x += par.X0;
            y += par.Y0;
            xtox(f, ref x, ref y);
        }

        public static void Free_xtox_false(QUADATIAFreeFourPar par, ref double x, ref double y)
        {
            QUADATIAFourPar f = new QUADATIAFourPar { DX = par.DX, DY = par.DY, T = par.T, K = par.K };
            xtox_false(f, ref x, ref y);
            x -= par.X0;
            y -= par.Y0;
        }

        #endregion

        #region 高程异常

        /// <summary>
        /// 高程异常 of the fitted model at x, y.
        /// </summary>
        public static double HFixCalus(HFixEnum Model, ZHDHFixPar par, double x, double y)
        {
            int n = Model == HFixEnum.Constant ? 1 : (Model == HFixEnum.Pane ? 3 : 6);
            double sigma = 0;
            return HFixCalus(Model, par, x, y, new Algorithm.Matrix(n, n), ref sigma);
        }

        /// <summary>TGO 高程异常 (Z − H) at x, y.</summary>
        public static double TGOHFixCalus(ZHDTGOHFixPar par, double x, double y)
        {
            return -(par.H0 + (par.Kb * (x - par.N0) + par.Kl * (y - par.E0)) * 1e-6);
        }

        /// <summary>自由设站高程异常 (Z − H) at B, L (radians).</summary>
        public static double FreeHFixCalus(QUADATIAFreeHFixPar par, double B, double L)
        {
            return par.H0 + par.Kb * (B - par.B0) + par.Kl * (L - par.L0);
        }

        private static ZHDHFixPar GetHFixParConstant(QUADATIACalusH[] pXYZArray, ref double fSigma0, ref double fSigmaHd, ref Algorithm.Matrix mtrQ0H)
        {
            ZHDHFixPar par = GetHFixParColumns(pXYZArray, 1, false, ref fSigma0, ref fSigmaHd, ref mtrQ0H);
            // HFixCalus negates the constant outside processing mode 0, so it is kept as H − Z there.
            if (processingmode != 0)
                par.A = -par.A;
            return par;
        }

        private static ZHDHFixPar GetHFixParPane(QUADATIACalusH[] pXYZArray, ref double fSigma0, ref double fSigmaHd, ref Algorithm.Matrix mtrQ0H)
        {
            return GetHFixParColumns(pXYZArray, 3, false, ref fSigma0, ref fSigmaHd, ref mtrQ0H);
        }

        /// <summary>
        /// 二次曲线: A + B·x + C·x², fitted about the last point's x and returned for plain x, as
        /// HFixCalus evaluates it.
        /// </summary>
        private static ZHDHFixPar GetHFixParPolyCurve(QUADATIACalusH[] pXYZArray, ref double fSigma0, ref double fSigmaHd, ref Algorithm.Matrix mtrQ0H)
        {
            return GetHFixParColumns(pXYZArray, 3, true, ref fSigma0, ref fSigmaHd, ref mtrQ0H);
        }

        /// <summary>
        /// Least squares of the anomaly Z − H on the columns 1, x, y (or 1, x, x² for a curve)
        /// about the last point, with the unit-weight error sigma0, the anomaly error sigmaHd and
        /// the parameters' covariance.
        /// </summary>
        private static ZHDHFixPar GetHFixParColumns(QUADATIACalusH[] pXYZArray, int cols, bool curve, ref double fSigma0, ref double fSigmaHd, ref Algorithm.Matrix mtrQ0H)
        {
            int length = pXYZArray.Length;
            double x0 = pXYZArray[length - 1].X, y0 = pXYZArray[length - 1].Y;
            Algorithm.Matrix A = new Algorithm.Matrix(length, cols);
            Algorithm.Matrix l = new Algorithm.Matrix(length, 1);
            for (int i = 0; i < length; i++)
            {
                double u = pXYZArray[i].X - x0, v = pXYZArray[i].Y - y0;
                double[] row = { 1.0, u, curve ? u * u : v };
                for (int c = 0; c < cols; c++)
                    A[i, c] = row[c];
                l[i, 0] = pXYZArray[i].Z - pXYZArray[i].H;
            }
            Algorithm.Matrix N = A.Transpose() * A;
            Algorithm.Matrix invN = new Algorithm.Matrix(), U = new Algorithm.Matrix(), V = new Algorithm.Matrix();
            N.InvertUV(invN, U, V, N.Eps);
            Algorithm.Matrix X = invN * (A.Transpose() * l);
            Algorithm.Matrix r = A * X - l;
            double vv = (r.Transpose() * r)[0, 0];
            fSigma0 = Math.Sqrt(vv / length);
            fSigmaHd = length > cols ? Math.Sqrt(vv / (length - cols)) : 0.0;
            mtrQ0H = invN * (fSigmaHd * fSigmaHd);
            double[] p = new double[3];
            for (int c = 0; c < cols; c++)
                p[c] = X[c, 0];
            if (curve)
                return new ZHDHFixPar { A = p[0] - p[1] * x0 + p[2] * x0 * x0, B = p[1] - 2 * p[2] * x0, C = p[2] };
            return new ZHDHFixPar { A = p[0], B = p[1], C = p[2], X0 = x0, Y0 = y0 };
        }

        #endregion

        #region 七参数转换

        /// <summary>
        /// 布尔沙正算 (linear): X' = X + DX + k·X + WZ·Y − WY·Z, Y' = Y + DY − WZ·X + k·Y + WX·Z,
        /// Z' = Z + DZ + WY·X − WX·Y + k·Z, k = K·1e-6, as GetSevenPar_Bursa fits.
        /// </summary>
        public static void XtoX_Bursa(QUADATIASevenPar sPar, ref double X, ref double Y, ref double Z)
        {
            if (IsEncrypted == 1)
                sPar.Decrypt(sPar.EncryptionPWD);
            double k = sPar.K * 1e-6;
            double x = X + sPar.DX + k * X + sPar.WZ * Y - sPar.WY * Z;
            double y = Y + sPar.DY - sPar.WZ * X + k * Y + sPar.WX * Z;
            double z = Z + sPar.DZ + sPar.WY * X - sPar.WX * Y + k * Z;
            X = x;
            Y = y;
            Z = z;
            if (IsEncrypted == 1)
                sPar.Encrypt(sPar.EncryptionPWD);
        }

        /// <summary>
        /// 布尔沙反算: the exact inverse of XtoX_Bursa.
        /// </summary>
        public static void XtoX_Bursa_False(QUADATIASevenPar sPar, ref double X, ref double Y, ref double Z)
        {
            if (IsEncrypted == 1)
                sPar.Decrypt(sPar.EncryptionPWD);
            double k = 1 + sPar.K * 1e-6;
            double[,] m = { { k, sPar.WZ, -sPar.WY }, { -sPar.WZ, k, sPar.WX }, { sPar.WY, -sPar.WX, k } };
            double[] b = { X - sPar.DX, Y - sPar.DY, Z - sPar.DZ };
            double det = Det3(m, b, -1);
            X = Det3(m, b, 0) / det;
            Y = Det3(m, b, 1) / det;
            Z = Det3(m, b, 2) / det;
            if (IsEncrypted == 1)
                sPar.Encrypt(sPar.EncryptionPWD);
        }

        /// <summary>Determinant of m with column col replaced by b (col −1: m itself).</summary>
        private static double Det3(double[,] m, double[] b, int col)
        {
            Func<int, int, double> e = (r, c) => c == col ? b[r] : m[r, c];
            return e(0, 0) * (e(1, 1) * e(2, 2) - e(1, 2) * e(2, 1)) - e(0, 1) * (e(1, 0) * e(2, 2) - e(1, 2) * e(2, 0))
                + e(0, 2) * (e(1, 0) * e(2, 1) - e(1, 1) * e(2, 0));
        }

        private static void XtoX_Bursa_Simple__(QUADATIASevenPar sPar, ref double X, ref double Y, ref double Z)
        {
            XtoX_Bursa(sPar, ref X, ref Y, ref Z);
        }

        private static void XtoX_Bursa_Simple_False__(QUADATIASevenPar sPar, ref double X, ref double Y, ref double Z)
        {
            XtoX_Bursa_False(sPar, ref X, ref Y, ref Z);
        }

        /// <summary>
        /// 严密布尔沙正算: X' = D + (1 + k)·Rx(WX)·Ry(WY)·Rz(WZ)·X.
        /// </summary>
        private static void X2XBursa(QUADATIASevenPar sPar, ref double X, ref double Y, ref double Z)
        {
            if (IsEncrypted == 1)
                sPar.Decrypt(sPar.EncryptionPWD);
            Rotate(sPar, ref X, ref Y, ref Z, false);
            if (IsEncrypted == 1)
                sPar.Encrypt(sPar.EncryptionPWD);
        }

        private static void X2XBursa_Inverse(QUADATIASevenPar sPar, ref double X, ref double Y, ref double Z)
        {
            if (IsEncrypted == 1)
                sPar.Decrypt(sPar.EncryptionPWD);
            Rotate(sPar, ref X, ref Y, ref Z, true);
            if (IsEncrypted == 1)
                sPar.Encrypt(sPar.EncryptionPWD);
        }

        /// <summary>
        /// The rigorous seven-parameter transform, or its inverse (R' and the scale undone).
        /// </summary>
        internal static void Rotate(QUADATIASevenPar s, ref double X, ref double Y, ref double Z, bool inverse)
        {
            double cx = Math.Cos(s.WX), sx = Math.Sin(s.WX), cy = Math.Cos(s.WY), sy = Math.Sin(s.WY), cz = Math.Cos(s.WZ), sz = Math.Sin(s.WZ);
            double[,] r =
            {
                { cy * cz, cy * sz, -sy },
                { sx * sy * cz - cx * sz, sx * sy * sz + cx * cz, sx * cy },
                { cx * sy * cz + sx * sz, cx * sy * sz - sx * cz, cx * cy }
            };
            double k = 1 + s.K * 1e-6;
            double[] p = inverse ? new[] { X - s.DX, Y - s.DY, Z - s.DZ } : new[] { X, Y, Z };
            double[] q = new double[3];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    q[i] += (inverse ? r[j, i] / k : r[i, j] * k) * p[j];
            X = inverse ? q[0] : q[0] + s.DX;
            Y = inverse ? q[1] : q[1] + s.DY;
            Z = inverse ? q[2] : q[2] + s.DZ;
        }

        #endregion
    }
}
