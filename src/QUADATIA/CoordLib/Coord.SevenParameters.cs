/*
 * Fits datum transformation parameters between two sets of matching points by least squares, and
 * defines the enums and display-name tables that select plane, height and datum conversion methods
 * and map projections. GetSevenPar_Bursa solves translation, three rotations and scale.
 * GetThreePar_Molodensky solves translation only. GetSevenPar_Helmert solves translation,
 * rotations about X and Y, and scale, with the Z rotation fixed at zero. GetSevenPar_FourHelmert
 * combines them: it projects geodetic points, takes the plane rotation from a four-parameter fit,
 * removes that rotation from the target points, runs the Helmert fit and then writes the rotation
 * into WZ. Each fitter builds a row-major design matrix and, when SolveLeastSquares returns
 * nonzero, reads the unknowns back from the observation array.
 */
using System;
using System.Windows.Forms;
namespace QUADATIA.CoordLib
{
    /// <summary>
    /// 该类为十四参坐标计算所有类的基类，定义了十四参椭球模型数据结构，
    /// 以及椭球参数和投影参数的转换。 
    /// </summary>
    public partial class Coord
    {

        /// <summary>
        /// Fills the display-name tables. Each array is indexed by the integer value of its enum,
        /// so ConvertEnumString[(int)ConvertEnum.Bursa] is the Bursa label. An enum member added
        /// without a matching string here has an index outside its array.
        /// </summary>
        public Coord()
        {
            this.ConvertEnumString = new string[] { "无", "布尔沙", "莫勒登斯基", "一步法", "地震面改正"};
            this.PaneEnumString = new string[] { "无", "四参数", "TGO", "格网", "FreeSurvey", "PolynomialFitting" };
            this.HighEnumString = new string[] { "无", "几何水准", "TGO", "格网", "FreeSurvey" };
            this.HFixEnumString = new string[] { "无", "固定差", "平面拟合", "二次曲面拟合", "二次曲线拟合" };
        }

        #region 变量
        /// <summary>
        /// 转换参数枚举
        /// </summary>
        public enum ConvertEnum
        {
            /// <summary>
            /// 无
            /// </summary>
            None=0,
            /// <summary>
            /// 布尔沙
            /// </summary>
            Bursa=1,
            /// <summary>
            /// 莫勒登斯基
            /// </summary>
            Modensky=2,
            /// <summary>
            /// 一步法
            /// </summary>
            Onetouch=3,
            /// <summary>
            /// 地震面改正
            /// </summary>
            PolynomialRegression=4,
            /// <summary>
            /// These members are second names for the values above, not new values. Because two
            /// names share each value, Enum.ToString and Enum.GetName may return either name, so
            /// compare values rather than names. The same holds for the alias blocks in the other
            /// enums.
            /// </summary>
            noUse = None,
            SevenParameterCartesianYuSuan = Bursa,
            WgsCartesianYuSuan = Modensky,
            PassiveFourParameterCartesian = Onetouch,
        };

        /// <summary>
        /// 平面枚举
        /// </summary>
        public enum PaneEnum 
        {
            /// <summary>
            /// 无
            /// </summary>
            None = 0,
            /// <summary>
            /// 四参数
            /// </summary>
            Four,
            /// <summary>
            /// TGO
            /// </summary>
            TGO,
            /// <summary>
            /// 格网
            /// </summary>
            Grid,

            /// <summary>
            /// 自由测站
            /// </summary>
            FreeSurvey,
            /// <summary>
            /// 多项式拟合
            /// </summary>
            PolynomialFitting,
            SevenParapara = None,
            TranslationParameters = Four,
            TransitionParameters = TGO,
            UseGridFile = Grid,
            UseFourParapara = FreeSurvey,
            UsePolyFit = PolynomialFitting
        };

        /// <summary>
        /// 高程枚举
        /// </summary>
        public enum HighEnum
        {
            /// <summary>
            /// 无
            /// </summary>
            None=0,
            /// <summary>
            /// 固定差拟合
            /// </summary>
            HFix,
            /// <summary>
            /// TGO
            /// </summary>
            TGO,
            /// <summary>
            /// 格网
            /// </summary>
            Grid,
            /// <summary>
            /// 自由测站
            /// </summary>
            FreeSurvey,
            noUse = None,
            Parameters = HFix,
            Tgo = TGO,
            Free = FreeSurvey
        }

        /// <summary>
        /// 高程异常枚举
        /// </summary>
        public enum HFixEnum
        {
            /// <summary>
            /// 无
            /// </summary>
            None,
            /// <summary>
            /// 常数
            /// </summary>
            Constant,
            /// <summary>
            /// 平面
            /// </summary>
            Pane,
            /// <summary>
            /// 曲面
            /// </summary>
            Curve,
            /// <summary>
            /// 曲线
            /// </summary>
            CurveLine,
            noUse = None,
            oneParameter = Constant,
            threeParameterHname = Pane,
            sevenParameter = Curve,
            threeParameterOName = CurveLine
        }

        /// <summary>
        /// 投影枚举
        /// </summary>
        public enum ProjectionEnum
        {
            /// <summary>
            /// 高斯3°分带
            /// </summary>
            Guas3 = 0,
            /// <summary>
            /// 高斯6°分带
            /// </summary>
            Guass6 = 1,
            /// <summary>
            /// 高斯自定义分带
            /// </summary>
            Guass_Userdefine = 2,
            /// <summary>
            /// 墨卡托
            /// </summary>
            Mecator = 3,
            /// <summary>
            /// 通用横墨卡托
            /// </summary>
            UTM = 4,
            /// <summary>
            /// 横轴墨卡托 - 南半球
            /// </summary>
            TM_South = 5,
            /// <summary>
            /// 兰勃特一点
            /// </summary>
            Lambert_1CCP = 6,
            /// <summary>
            /// 兰勃特二点
            /// </summary>
            Lambert_2CCP = 7,
            /// <summary>
            /// 斜轴立体投影
            /// </summary>
            Oblique_Stereo = 8,
            /// <summary>
            /// 斜轴球面墨卡托
            /// </summary>
            Mecator_Oblique = 9,
            /// <summary>
            /// 斜轴墨卡托
            /// </summary>
            Mecator_Hotine_Oblique = 10,
            /// <summary>
            /// 国际球面立体投影（双球面立体投影）
            /// </summary>
            Double_Stereographic = 11,
            /// <summary>
            /// 卡西尼投影
            /// </summary>
            CassiniSoldner = 12,
            /// <summary>
            /// Web墨卡托
            /// </summary>
            Web_Mecator = 13,
            /// <summary>
            /// Aliases again: Gauss3 equals Guas3 (0) and so on, so 0 to 13 stay the only distinct
            /// values.
            /// </summary>
            Gauss3 = Guas3,
            Gauss6 = Guass6,
            GaussUser = Guass_Userdefine,
            Mercator = Mecator,
            STM = TM_South,
            Lambert1 = Lambert_1CCP,
            Lambert2 = Lambert_2CCP,
            Stereo = Oblique_Stereo,
            MercatorOblique = Mecator_Oblique,
            MercatorHotineOblique = Mecator_Hotine_Oblique,
            DoubleStereo = Double_Stereographic,
            WebMercator = Web_Mecator
        }
        #region 数据
        /// <summary>
        /// Needs at least three points. pCalus gives each point's geodetic B, L, H and its target
        /// x, y, h. semiMajor, flattening and projPars go to Btox. On success sevenPar holds the
        /// Helmert translation, the X and Y rotations and the scale, plus WZ from the
        /// four-parameter fit and a DZ that may be shifted by the mean height residual.
        /// </summary>
        private static bool GetSevenPar_FourHelmert(QUADATIACalusSeven[] pCalus, int nNum, Coord.ProjectionEnum projType, double semiMajor, double flattening, double param3, double param4, QUADATIAProjPars projPars, ref QUADATIASevenPar sevenPar)
        {
            if (nNum < 3)
            {
                return false;
            }
            // pdft holds the projected source points with H, pdct holds the target points with h,
            // and nParray holds the plane pairs for the four-parameter fit.
            ZHDPT[] pdft = new ZHDPT[nNum];
            ZHDPT[] pdct = new ZHDPT[nNum];
            QUADATIACalusFour[] nParray = new QUADATIACalusFour[nNum];
            double m = 0;
            int tt;
            for (tt = 0; tt < nNum; tt++)
            {
                double tt1 = 0;
                double tt2 = 0;
                // m is shared across iterations through ref. The two values Btox returns in tt1
                // and tt2 serve as the source plane coordinates.
                Btox(projType, semiMajor, flattening, projPars, pCalus[tt].B, pCalus[tt].L, ref m, ref tt1, ref tt2, true, true);
                nParray[tt].SX = tt1;
                nParray[tt].SY = tt2;
                nParray[tt].DX = pCalus[tt].x;
                nParray[tt].DY = pCalus[tt].y;
                pdft[tt].X = tt1;
                pdft[tt].Y = tt2;
                pdft[tt].Z = pCalus[tt].H;
                pdct[tt].X = pCalus[tt].x;
                pdct[tt].Y = pCalus[tt].y;
                pdct[tt].Z = pCalus[tt].h;
            }
            QUADATIAFourPar pfour = new QUADATIAFourPar();
            GetFourPar(nParray, nNum, ref pfour);
            // Only the rotation T of the four-parameter fit is kept. Its negative is used to turn
            // the targets back.
            double ttwz1 = -pfour.T;
            ZHDPT[] pdsxy = new ZHDPT[nNum];
            for (tt = 0; tt < nNum; tt++)
            {
                double tx = nParray[tt].DX;
                double ty = nParray[tt].DY;
                // Passes xtox a four-parameter set with zero shift, unit scale and rotation ttwz1
                // = -T, so each target only turns about the origin. h is carried unchanged in Z.
                xtox(new QUADATIAFourPar() { DX = 0, DY=0, T=ttwz1, K = 1 }, ref   tx, ref  ty);
                pdsxy[tt].X = tx;
                pdsxy[tt].Y = ty;
                pdsxy[tt].Z = pCalus[tt].h;
            }
            // The de-rotated targets are the source and the projected points are the destination.
            // The Helmert fit sets WZ to zero, so the Z rotation has to be written after this
            // call.
            if (!GetSevenPar_Helmert(nNum, pdsxy, pdft, ref sevenPar))
            {
                return false;
            }
            // -ttwz1 equals pfour.T. If this were assigned before the Helmert call, that call
            // would overwrite it with zero.
            sevenPar.WZ = -ttwz1;
            double tdz = 0;
            // Transforms each projected source point with the fitted parameters and sums the
            // difference between its height and the target h.
            for (tt = 0; tt < nNum; tt++)
            {
                double tdx = pdft[tt].X;
                double tdy = pdft[tt].Y;
                double tdz1 = pdft[tt].Z;
                XtoX_Bursa_False(sevenPar, ref tdx, ref tdy, ref tdz1);
                double ddz = (tdz1 - pdct[tt].Z);
                tdz = tdz + ddz;
            }
            // DZ moves only when the mean residual exceeds 0.02 in absolute value. For example,
            // residuals 0.03, 0.05 and 0.04 give a mean of 0.04, and 0.04 is added to DZ; a mean
            // of 0.01 leaves DZ as fitted.
            if (Math.Abs(tdz / nNum) > 0.02)
            {
                sevenPar.DZ = sevenPar.DZ + tdz / nNum;
            }
            return true;
        }

        /// <summary>
        /// Bursa转换参数计算
        /// </summary>
        public static bool GetSevenPar_Bursa(int nNum, ZHDPT[] pXYZSArray, ZHDPT[] pXYZDArray, ref QUADATIASevenPar fPar)
        {
            // Three points give nine equations for seven unknowns. Two points give only six, which
            // leaves the system underdetermined.
            if (nNum < 3)
            {
                return false;
            }
            int i, j;
            int nCol = 7;
            // pA is a 3n-by-7 matrix and pPP is 3n-by-3n, so pPP grows with the square of the
            // point count: 1000 points allocate nine million doubles.
            int nRow = nNum * 3;
            double[] lfPLi = new double[nNum * 3];
            double[] pA = new double[nRow * nCol];
            double[] pPP = new double[nRow * nRow];
            for (i = 0; i < nNum; i++)
            {
                j = 0;
                // Each point fills three consecutive rows (21 entries), and row j starts at i*21 +
                // j*7. The columns are DX, DY, DZ, rotations about X, Y and Z, and scale. For
                // point 2, the Y row (j = 1) begins at index 2*21 + 7 = 49.
                pA[i * 21 + j * 7 + 0] = 1.0;
                pA[i * 21 + j * 7 + 1] = 0;
                pA[i * 21 + j * 7 + 2] = 0;
                pA[i * 21 + j * 7 + 3] = 0;              // 绕X轴 
                pA[i * 21 + j * 7 + 4] = -pXYZSArray[i].Z;  // 绕Y轴 
                pA[i * 21 + j * 7 + 5] = pXYZSArray[i].Y;  // 绕Z轴 
                pA[i * 21 + j * 7 + 6] = pXYZSArray[i].X;
                j++;
                pA[i * 21 + j * 7 + 0] = 0;
                pA[i * 21 + j * 7 + 1] = 1;
                pA[i * 21 + j * 7 + 2] = 0;
                pA[i * 21 + j * 7 + 3] = pXYZSArray[i].Z;   // 绕X轴 
                pA[i * 21 + j * 7 + 4] = 0;
                pA[i * 21 + j * 7 + 5] = -pXYZSArray[i].X;    // 绕Z轴 
                pA[i * 21 + j * 7 + 6] = pXYZSArray[i].Y;
                j++;
                pA[i * 21 + j * 7 + 0] = 0;
                pA[i * 21 + j * 7 + 1] = 0;
                pA[i * 21 + j * 7 + 2] = 1;
                pA[i * 21 + j * 7 + 3] = -pXYZSArray[i].Y;   // 绕X轴 
                pA[i * 21 + j * 7 + 4] = pXYZSArray[i].X;    // 绕Y轴 
                pA[i * 21 + j * 7 + 5] = 0;
                pA[i * 21 + j * 7 + 6] = pXYZSArray[i].Z;
                // Observations are target minus source, so the unknowns are corrections added to
                // the source coordinates.
                lfPLi[i * 3 + 0] = pXYZDArray[i].X - pXYZSArray[i].X;
                lfPLi[i * 3 + 1] = pXYZDArray[i].Y - pXYZSArray[i].Y;
                lfPLi[i * 3 + 2] = pXYZDArray[i].Z - pXYZSArray[i].Z;
            }
            int rowCount = nNum * 3;
            int colCount = 7;
            // lfPLi goes in as the observations, and the solution is read from lfPLi[0..6], so the
            // solver is expected to overwrite the array. A zero return counts as failure and
            // leaves fPar untouched.
            int ret = SolveLeastSquares(pA, rowCount, colCount, lfPLi, pPP);

            if (ret != 0)
            {
                fPar.DX = lfPLi[0];
                fPar.DY = lfPLi[1];
                fPar.DZ = lfPLi[2];
                fPar.WX = lfPLi[3];
                fPar.WY = lfPLi[4];
                fPar.WZ = lfPLi[5];
                // Scale is stored in parts per million: a fitted 3.2e-6 becomes K = 3.2.
                fPar.K = lfPLi[6] * 1000000.00;
            }
            return ret != 0;
        }

        /// <summary>
        /// 莫勒登斯基转换参数计算
        /// </summary>
        private static bool GetThreePar_Molodensky(int nNum, ZHDPT[] pXYZSArray, ZHDPT[] pXYZDArray, ref QUADATIASevenPar fPar)
        {
            // No minimum point count is checked. Each point gives three equations for the three
            // unknowns, so one point already matches the unknown count.
            double[] pA = new double[nNum * 3 * 3];
            double[] lfPLi = new double[nNum * 3];
            double[] pPP = new double[nNum * 3 * nNum * 3];
            for (int i = 0; i < nNum; i++)
            {
                int j = 0;
                // Each point adds a 3-by-3 identity block at i*9 + j*3, so only translation
                // columns exist. With equal row weights the solution is the per-axis mean
                // difference; for example, X differences 1.0, 1.2 and 1.4 give DX = 1.2.
                pA[i * 9 + j * 3 + 0] = 1;
                pA[i * 9 + 1 + j * 3] = 0;
                pA[i * 9 + 2 + j * 3] = 0;
                j++;
                pA[i * 9 + j * 3 + 0] = 0;
                pA[i * 9 + 1 + j * 3] = 1;
                pA[i * 9 + 2 + j * 3] = 0;
                j++;
                pA[i * 9 + j * 3 + 0] = 0;
                pA[i * 9 + 1 + j * 3] = 0;
                pA[i * 9 + 2 + j * 3] = 1;
                lfPLi[i * 3] = pXYZDArray[i].X - pXYZSArray[i].X;
                lfPLi[i * 3 + 1] = pXYZDArray[i].Y - pXYZSArray[i].Y;
                lfPLi[i * 3 + 2] = pXYZDArray[i].Z - pXYZSArray[i].Z;
            }
            int rowCount = (nNum * 3);
            int colCount = 3;
            int ret = SolveLeastSquares(pA, rowCount, colCount, lfPLi, pPP);
            if (ret != 0)
            {
                fPar.DX = lfPLi[0];
                fPar.DY = lfPLi[1];
                fPar.DZ = lfPLi[2];
                // Rotations and scale are forced to zero, so fPar describes a translation only.
                fPar.WX = 0;
                fPar.WY = 0;
                fPar.WZ = 0;
                fPar.K = 0;
            }
            return ret != 0;
        }

        /// <summary>
        /// Helmet转换参数计算
        /// </summary>
        private static bool GetSevenPar_Helmert(int nNum, ZHDPT[] pXYZSArray, ZHDPT[] pXYZDArray, ref QUADATIASevenPar fPar)
        {
            if (nNum < 3)
            {
                return false;
            }
            int i, j;
            // Six unknowns: DX, DY, DZ, rotations about X and Y, and scale. The Z-rotation column
            // is left out.
            int nCol = 6;
            int nRow = nNum * 3;
            double[] lfPLi = new double[nNum * 3];
            double[] pA = new double[nRow * nCol];
            double[] pPP = new double[nRow * nRow];
            for (i = 0; i < nNum; i++)
            {
                j = 0;
                // Rows for point i start at i*18 + j*6. Unlike the Bursa rows, there is no
                // Z-rotation column, and the last column holds the scale term (X, Y, Z).
                pA[i * 18 + j * 6 + 0] = 1.0;
                pA[i * 18 + j * 6 + 1] = 0;
                pA[i * 18 + j * 6 + 2] = 0;
                pA[i * 18 + j * 6 + 3] = 0;              // 绕X轴 
                pA[i * 18 + j * 6 + 4] = -pXYZSArray[i].Z;        // 绕Y轴 
                pA[i * 18 + j * 6 + 5] = pXYZSArray[i].X;
                j++;
                pA[i * 18 + j * 6 + 0] = 0;
                pA[i * 18 + j * 6 + 1] = 1;
                pA[i * 18 + j * 6 + 2] = 0;
                pA[i * 18 + j * 6 + 3] = pXYZSArray[i].Z;        // 绕X轴 
                pA[i * 18 + j * 6 + 4] = 0;
                pA[i * 18 + j * 6 + 5] = pXYZSArray[i].Y;
                j++;
                pA[i * 18 + j * 6 + 0] = 0;
                pA[i * 18 + j * 6 + 1] = 0;
                pA[i * 18 + j * 6 + 2] = 1;
                pA[i * 18 + j * 6 + 3] = - pXYZSArray[i].Y;       // 绕X轴 
                pA[i * 18 + j * 6 + 4] = pXYZSArray[i].X;        // 绕Y轴 
                pA[i * 18 + j * 6 + 5] = pXYZSArray[i].Z;

                lfPLi[i * 3] =  pXYZDArray[i].X - pXYZSArray[i].X;
                lfPLi[i * 3 + 1] = pXYZDArray[i].Y - pXYZSArray[i].Y;
                lfPLi[i * 3 + 2] = pXYZDArray[i].Z - pXYZSArray[i].Z;
            }
            int rowCount = nNum * 3;
            int colCount = 6;

            int ret = SolveLeastSquares(pA, rowCount, colCount, lfPLi, pPP);

            if (ret != 0)
            {
                fPar.DX = lfPLi[0];
                fPar.DY = lfPLi[1];
                fPar.DZ = lfPLi[2];
                fPar.WX = lfPLi[3];
                fPar.WY = lfPLi[4];
                // WZ is zero here. GetSevenPar_FourHelmert then overwrites it with the plane
                // rotation.
                fPar.WZ = 0;
                // Same ppm scaling as in GetSevenPar_Bursa.
                fPar.K = lfPLi[5] * 1000000.00;
            }
            return ret != 0;
        }
        #endregion
        #endregion
    }
}
