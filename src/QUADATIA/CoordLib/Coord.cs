/*
 * Converts points between geographic latitude and longitude in radians and plane coordinates for a
 * range of map projections, and holds the numeric helpers those conversions use. Btox and xtoB run
 * as mirror pipelines. Btox normalises longitude, calls a per-projection routine, then applies
 * scale Ko, false offsets, an optional zone-number prefix and axis sign flips. xtoB undoes the
 * same steps in reverse order before calling the inverse routine. Static settings shared by every
 * caller (expandmethod, e2formula, IsEncrypted) change how those pipelines behave. The helpers
 * include a full-pivot Gauss-Jordan solver, Householder QR least squares, and a latitude iteration
 * and root scan built on the conformal latitude expression.
 */
using System;
using System.Windows.Forms;


namespace QUADATIA.CoordLib
{
    public partial class Coord
    {
        /// <summary>
        /// Process-wide setting read by Gauss_Btox whenever the projection height H0 is non-zero;
        /// it selects how EllipsoidExpand is initialised, and changing it affects every later
        /// conversion.
        /// </summary>
        public static ExpandMethod expandmethod = ExpandMethod.unknow;

        public static string ReceiverID;
        public static int Now_Year;
        public static int Now_Month;
        public static int Now_Day;

        /// <summary>
        /// When set to 1, Btox and xtoB decrypt the QUADATIAProjPars argument before reading it and
        /// encrypt it again before returning, so callers pass and get back the encrypted form.
        /// </summary>
        public static int IsEncrypted = 0;
        public static int helmertformula = 0;
        /// <summary>
        /// Gauss_Btox reads this flag; with 1 it recomputes e2 from the semi-minor axis b =
        /// a(f-1)/f.
        /// </summary>
        public static int e2formula = 0; //e2公式:   0-1/f*(2-1/f), 1-f*(2-f)
        public static int processingmode = 0;
        public static bool IsMsgBoxShowed = false;


        private const double sj_sjX = 1e-12; //定义一个小于0.5''的数。

        /// <summary>
        /// Used as the base in Mercator_Btox, where Log10(x)/Log10(e) yields the natural logarithm
        /// of x.
        /// </summary>
        private const double e = 2.71828182845904;
        /// <summary>
        /// Being static, these localized projection labels are fetched through Share.Instance once,
        /// when the class is first initialized.
        /// </summary>
        public static string[] ProjectionEnumString = new string[15]
        {
                        Share.Instance.GetStringtxt("WGS84_0", "WGS84经纬度坐标系统"),
                        Share.Instance.GetStringtxt("WGS84_3", "WGS 84 Gauss 3"),
                        Share.Instance.GetStringtxt("WGS84_6", "WGS 84 Gauss 6"),
                        Share.Instance.GetStringtxt("WGS84_Usr", "WGS 84 Gauss自定义"),
                        Share.Instance.GetStringtxt("WGS84_Merc", "WGS 84 Mercator"),
                        Share.Instance.GetStringtxt("WGS84_UTM", "WGS 84 UTM"),
                        Share.Instance.GetStringtxt("WGS84_STM", "WGS 84 STM (南UTM)"),
                        Share.Instance.GetStringtxt("WGS84_L1", "WGS 84 Lambert 单标准纬线"),
                        Share.Instance.GetStringtxt("WGS84_L2", "WGS 84 Lambert 双标准纬线"),
                        Share.Instance.GetStringtxt("WGS84_S1", "WGS 84 Stereo 斜轴立体投影"),
                        Share.Instance.GetStringtxt("WGS84_S2", "WGS 84 Double Stereographic"),
                        Share.Instance.GetStringtxt("WGS84_MO", "WGS 84 摩卡多尔斜轴投影"),
                        Share.Instance.GetStringtxt("WGS84_MSP", "WGS 84 摩卡多尔斜轴立体双投影"),
                        Share.Instance.GetStringtxt("WGS84_CS", "WGS 84 CassiniSoldner"),
                        Share.Instance.GetStringtxt("WGS84_Web", "WGS 84 Web墨卡托")
        };

        /// <summary>
        /// Unlike the projection labels, these label arrays are instance fields, so they are filled
        /// again for each Coord object created.
        /// </summary>
        public string[] ConvertEnumString = new string[7]
        {
            Share.Instance.GetStringtxt("Add", "加+"),
            Share.Instance.GetStringtxt("Sub", "减-"),
            Share.Instance.GetStringtxt("Re", "自转+"),
            Share.Instance.GetStringtxt("ReSub", "自转-"),
            Share.Instance.GetStringtxt("Mul", "乘×"),
            Share.Instance.GetStringtxt("Multision1", "除÷"),
            Share.Instance.GetStringtxt("Multision2", "除÷")
        };

        public string[] PaneEnumString = new string[2]
        {
            Share.Instance.GetStringtxt("TSPCoord", "平面坐标"),
            Share.Instance.GetStringtxt("United", "区域坐标")
        };

        public string[] HighEnumString = new string[2]
        {
            Share.Instance.GetStringtxt("HighBase", "高程基准"),
            Share.Instance.GetStringtxt("Height", "大地高")
        };

        public string[] HFixEnumString = new string[4]
        {
            Share.Instance.GetStringtxt("HighBase", "高程基准"),
            Share.Instance.GetStringtxt("Height", "大地高"),
            Share.Instance.GetStringtxt("Plane_Ele", "平均高程"),
            Share.Instance.GetStringtxt("Plane_Height", "平均大地高")
        };

        /// <summary>
        /// Solves matrix·x = rhs for an n×n row-major matrix by Gauss-Jordan elimination with full
        /// pivoting. The solution replaces rhs, and colSwap (length n) records the column chosen at
        /// each step. Example: [[0,2],[1,0]]·x = [4,3] picks pivot 2 by swapping columns 0 and 1,
        /// which gives rhs [2,3]. Undoing that swap gives x = [3,2]. It returns false on a
        /// negligible pivot, leaving matrix and rhs partly reduced.
        /// </summary>
        private static bool SolveGaussJordan(double[] matrix, int n, double[] rhs, int[] colSwap)
        {
            double temp = 0.0;
            int row = 0;
            int col = 0;
            int step = 0;
            int pivotRow = 0;
            // Each step searches the whole remaining lower-right block for the entry of largest
            // magnitude, which keeps rounding error low even when the diagonal holds zeros.
            for (step = 0; step < n; step++)
            {
                double maxAbs = 0.0;
                for (row = step; row < n; row++)
                {
                    for (col = step; col < n; col++)
                    {
                        if (Math.Abs(matrix[row * n + col]) > maxAbs)
                        {
                            maxAbs = Math.Abs(matrix[row * n + col]);
                            colSwap[step] = col;
                            pivotRow = row;
                        }
                    }
                }
                // A pivot so small that adding it to 1 leaves 1 in double precision is treated as
                // zero, so the system counts as singular.
                if (maxAbs + 1 == 1)
                {
                    return false;
                }
                // A column swap exchanges unknowns, so it runs over every row. The exchange is
                // recorded in colSwap and reversed on the solution at the end.
                if (colSwap[step] != step)
                {
                    for (row = 0; row < n; row++)
                    {
                        temp = matrix[row * n + step];
                        matrix[row * n + step] = matrix[row * n + colSwap[step]];
                        matrix[row * n + colSwap[step]] = temp;
                    }
                }
                // Columns left of step are already reduced and are no longer read, so only columns
                // from step onward and the matching rhs entries are exchanged.
                if (pivotRow != step)
                {
                    for (col = step; col < n; col++)
                    {
                        temp = matrix[step * n + col];
                        matrix[step * n + col] = matrix[pivotRow * n + col];
                        matrix[pivotRow * n + col] = temp;
                    }
                    temp = rhs[step];
                    rhs[step] = rhs[pivotRow];
                    rhs[pivotRow] = temp;
                }
                // The pivot row is divided by its pivot, so the pivot becomes 1 implicitly; the
                // pivot cell itself is not rewritten.
                for (col = step + 1; col < n; col++)
                {
                    matrix[step * n + col] = 1.0 * matrix[step * n + col] / matrix[step * n + step];
                }
                rhs[step] = rhs[step] * 1.0 / matrix[step * n + step];
                // Elimination runs over rows above and below the pivot (Gauss-Jordan rather than
                // Gauss), so no back substitution is needed afterwards.
                for (row = 0; row < n; row++)
                {
                    if (row != step)
                    {
                        for (col = step + 1; col < n; col++)
                        {
                            matrix[row * n + col] = matrix[row * n + col] - matrix[row * n + step] * matrix[step * n + col];
                        }
                        rhs[row] = rhs[row] - matrix[row * n + step] * rhs[step];
                    }
                }
            }
            // Column swaps are undone in reverse order of the steps, because a later swap may have
            // moved a position that an earlier swap also touched.
            for (step = n - 1; step > -1; step--)
            {
                if (colSwap[step] != step)
                {
                    temp = rhs[step];
                    rhs[step] = rhs[colSwap[step]];
                    rhs[colSwap[step]] = temp;
                }
            }
            return true;
        }

        /// <summary>
        /// Solves phi = LatitudeFromT(t, ecc, phi) by fixed-point iteration sped up with Aitken's
        /// delta-squared step. value supplies the first guess and receives the result. The loop
        /// stops once two successive iterates differ by less than tolerance, or after maxIterations
        /// passes.
        /// </summary>
        private static int IterateLatitude(ref double value, double tolerance, int maxIterations, double t, double ecc)
        {
            int done;
            int count = 0;
            double first, second;
            double current = value;
            for (done = 0; done == 0 && count != maxIterations; )
            {
                count = count + 1;
                first = LatitudeFromT(t, ecc, current);
                second = LatitudeFromT(t, ecc, first);
                if (Math.Abs(first - second) < tolerance)
                {
                    current = second;
                    done = 1;
                }
                else
                {
                    // Aitken extrapolation uses the start point and two iterates to jump toward
                    // the limit, which usually converges in far fewer passes than plain iteration.
                    current = second - (second - first) * (second - first) / (second - 2.0 * first + current);
                }
            }
            value = current;
            // The return value is the count of passes left unused; converging on pass k returns
            // maxIterations - k.
            count = maxIterations - count;
            return count;
        }

        /// <summary>
        /// One fixed-point step of the inverse conformal latitude: given t and the eccentricity
        /// ecc, it yields a new latitude from the current guess phi, in radians.
        /// </summary>
        private static double LatitudeFromT(double t, double ecc, double phi)
        {
            double result = Math.PI / 2.0 - 2.0 * Math.Atan(t * Math.Pow((1.0 - ecc * Math.Sin(phi)) / (1.0 + ecc * Math.Sin(phi)), ecc / 2.0));
            double value = result;
            return value;
        }

        /// <summary>
        /// Returns tan(π/4 + φ/2)·((1 - e·sinφ)/(1 + e·sinφ))^(e/2) minus target. Its zero is the
        /// latitude whose isometric expression equals target, the same quantity Mercator_Btox takes
        /// the logarithm of.
        /// </summary>
        private static double IsometricResidual(double ecc, double target, double phi)
        {
            double result = Math.Tan(Math.PI / 4.0 + phi / 2.0) * Math.Pow((1.0 - ecc * Math.Sin(phi)) / (1.0 + ecc * Math.Sin(phi)), ecc / 2.0) - target;
            double value = result;
            return value;
        }

        /// <summary>
        /// Scans [start, end] in steps of size step for zeros of IsometricResidual. A root is taken
        /// when a sample lies within tolerance of zero, or when a sign change is found and bisected
        /// down to tolerance. Roots are written in ascending order into roots, which needs room for
        /// maxRoots entries, and the number found is returned.
        /// </summary>
        private static int FindRoots(double ecc, double target, double start, double end, double step, double tolerance, double[] roots, int maxRoots)
        {
            int count = 0;
            int found;
            double x0 = start;
            double f0 = IsometricResidual(ecc, target, x0);
            // The scan runs half a step past end so a root at the last sample point is still
            // tested. It stops early once maxRoots roots are stored.
            while (x0 <= end + step / 2 && count != maxRoots)
            {
                double x1, f1, mid, fMid;
                // After any root the scan resumes half a step beyond it, so the same zero is not
                // counted twice from neighbouring samples.
                if (Math.Abs(f0) < tolerance)
                {
                    count++;
                    roots[count - 1] = x0;
                    x0 += step / 2.0;
                    f0 = IsometricResidual(ecc, target, x0);
                }
                else
                {
                    x1 = x0 + step;
                    f1 = IsometricResidual(ecc, target, x1);
                    if (Math.Abs(f1) < tolerance)
                    {
                        count++;
                        roots[count - 1] = x1;
                        x0 = x1 + step / 2.0;
                        f0 = IsometricResidual(ecc, target, x0);
                    }
                    else
                    {
                        // With no sign change the interval holds no root that can be detected (or
                        // an even number of them), so the scan just advances.
                        if (f0 * f1 > 0)
                        {
                            f0 = f1;
                            x0 = x1;
                        }
                        else
                        {
                            // Bisection keeps f0 and f1 of opposite sign. It ends when the bracket
                            // is narrower than tolerance or a midpoint residual falls within
                            // tolerance.
                            for (found = 0; found == 0; )
                            {
                                if (Math.Abs(x1 - x0) < tolerance)
                                {
                                    count++;
                                    roots[count - 1] = (x1 + x0) / 2.0;
                                    x0 = x1 + step / 2.0;
                                    f0 = IsometricResidual(ecc, target, x0);
                                    found = 1;
                                }
                                else
                                {
                                    mid = (x1 + x0) / 2.0;
                                    fMid = IsometricResidual(ecc, target, mid);
                                    if (Math.Abs(fMid) < tolerance)
                                    {
                                        // Storing at roots[count] before incrementing writes the
                                        // same slot as the count++ then roots[count - 1] order
                                        // used in the other branches.
                                        roots[count] = mid;
                                        count++;
                                        found = 1;
                                        x0 = mid + step / 2.0;
                                        f0 = IsometricResidual(ecc, target, x0);
                                    }
                                    else
                                    {
                                        if (f0 * fMid < 0)
                                        {
                                            x1 = mid;
                                            f1 = fMid;
                                        }
                                        else
                                        {
                                            x0 = mid;
                                            f0 = fMid;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Least-squares solution of matrix·x ≈ rhs for a rows×cols row-major matrix with rows ≥
        /// cols. It factors the matrix in place via HouseholderQR, where q needs rows×rows entries.
        /// The first cols entries of rhs then receive x, and later entries are left untouched.
        /// Returns 0 when the factorization fails, 1 otherwise.
        /// </summary>
        private static int SolveLeastSquares(double[] matrix, int rows, int cols, double[] rhs, double[] q)
        {
            int i, j;
            double sum;
            double[] qtb = new double[cols];
            i = HouseholderQR(matrix, rows, cols, q);
            if (i == 0)
            {
                return 0;
            }
            // q holds Q after HouseholderQR, so reading it column-wise (q[j*rows+i]) forms Qᵀ·b.
            // It is kept in qtb because rhs is overwritten during the back substitution.
            for (i = 0; i <= cols - 1; i++)
            {
                sum = 0;
                for (j = 0; j <= rows - 1; j++)
                {
                    sum += q[j * rows + i] * rhs[j];
                }
                qtb[i] = sum;
            }
            // Back substitution on the upper-triangular R now stored in the top cols×cols block of
            // matrix. This works because the row stride (cols) matches, so matrix[cols*cols - 1]
            // is R's last diagonal entry.
            rhs[cols - 1] = qtb[cols - 1] / matrix[cols * cols - 1];
            for (i = cols - 2; i >= 0; i--)
            {
                sum = 0;
                for (j = i + 1; j <= cols - 1; j++)
                {
                    sum += matrix[i * cols + j] * rhs[j];
                }
                rhs[i] = (qtb[i] - sum) / matrix[i * cols + i];
            }
            return 1;
        }

        /// <summary>
        /// Factors the m×n row-major matrix a as Q·R using Householder reflections. R is left in a
        /// (zeros below the diagonal) and the m×m Q in q. It returns 0 when m &lt; n, or when a
        /// column has nothing left to reflect. In that case a and q are partly transformed.
        /// </summary>
        private static int HouseholderQR(double[] a, int m, int n, double[] q)
        {
            int i, j, k, diag, steps, pos, l;
            double alpha, norm, absVal, tmp;
            if (m < n)
            {
                return 0;
            }
            // q starts as the identity and accumulates each reflection applied from the left,
            // giving Qᵀ before the final transpose.
            for (i = 0; i <= m - 1; i++)
            {
                for (j = 0; j <= m - 1; j++)
                {
                    diag = i * m + j;
                    q[diag] = 0;
                    if (i == j)
                    {
                        q[diag] = 1;
                    }
                }
            }
            // For a square matrix the last column has only its diagonal entry left, so m - 1
            // reflections suffice; otherwise every one of the n columns needs one.
            steps = n;
            if (m == n)
            {
                steps = m - 1;
            }
            for (k = 0; k <= steps - 1; k++)
            {
                // The column is scaled by its largest magnitude before summing squares, so the
                // norm cannot overflow or underflow for very large or very small entries.
                alpha = 0;
                diag = k * n + k;
                for (i = k; i <= m - 1; i++)
                {
                    absVal = Math.Abs(a[i * n + k]);
                    if (absVal > alpha)
                    {
                        alpha = absVal;
                    }
                }
                if (alpha == 0)
                {
                    return 0;
                }
                norm = 0;
                for (i = k; i <= m - 1; i++)
                {
                    tmp = a[i * n + k] / alpha;
                    norm += tmp * tmp;
                }
                // The norm takes the sign opposite to the diagonal entry so that a[diag] - norm
                // never cancels. That keeps the reflection vector accurate.
                if (a[diag] > 0)
                {
                    alpha = -alpha;
                }
                norm = alpha * Math.Sqrt(norm);
                // A zero column norm means the column is already zero from the diagonal down, i.e.
                // the matrix is rank deficient, and the factorization stops.
                if (Math.Abs(norm) + 1 == 1)
                {
                    return 0;
                }
                // alpha becomes the length of the vector (column - norm·e_k); dividing by it turns
                // the column into the unit vector v of the reflection I - 2vvᵀ, stored in place.
                alpha = Math.Sqrt(2.0 * norm * (norm - a[diag]));
                if (alpha + 1 != 1)
                {
                    a[diag] = (a[diag] - norm) / alpha;
                    for (i = k + 1; i <= m - 1; i++)
                    {
                        pos = i * n + k;
                        a[pos] = a[pos] / alpha;
                    }
                    // Each column of q is reflected, since only rows k..m-1 of v are non-zero.
                    for (j = 0; j <= m - 1; j++)
                    {
                        tmp = 0;
                        for (l = k; l <= m - 1; l++)
                        {
                            tmp += a[l * n + k] * q[l * m + j];
                        }
                        for (i = k; i <= m - 1; i++)
                        {
                            pos = i * m + j;
                            q[pos] = q[pos] - 2 * tmp * a[i * n + k];
                        }
                    }
                    // Only the columns right of k are reflected; column k itself is known to
                    // become norm on the diagonal and zero below, which is written directly
                    // afterwards.
                    for (j = k + 1; j <= n - 1; j++)
                    {
                        tmp = 0;
                        for (l = k; l <= m - 1; l++)
                        {
                            tmp += a[l * n + k] * a[l * n + j];
                        }
                        for (i = k; i <= m - 1; i++)
                        {
                            pos = i * n + j;
                            a[pos] = a[pos] - 2 * tmp * a[i * n + k];
                        }
                    }
                    a[diag] = norm;
                    for (i = k + 1; i <= m - 1; i++)
                    {
                        a[i * n + k] = 0;
                    }
                }
            }
            // Transposing turns the accumulated Qᵀ into Q, which SolveLeastSquares relies on when
            // it reads q column-wise.
            for (i = 0; i <= m - 2; i++)
            {
                for (j = i + 1; j <= m - 1; j++)
                {
                    pos = i * m + j;
                    diag = j * m + i;
                    tmp = q[pos];
                    q[pos] = q[diag];
                    q[diag] = tmp;
                }
            }
            return 1;
        }

        /// <summary>
        /// Projects latitude dB and longitude dL (radians) to plane dx (northing) and dy (easting)
        /// for the projection nModel, on the ellipsoid with semi-major axis ea and inverse
        /// flattening ef. Per-projection settings come from par. Gauss projections with non-zero
        /// par.PH may also adjust H. par.Add is overwritten for the two Gauss zone models.
        /// </summary>
        public static void Btox(ProjectionEnum nModel, double ea, double ef, QUADATIAProjPars par, double dB, double dL, ref double H, ref double dx, ref double dy, bool bNorth, bool bEast)
        {
            int turns;
            bool isBand;
            CassiniSoldner cassini;
            string text;
            double value;
            // Decryption must precede every read of par below, and the matching Encrypt at the end
            // restores the stored form.
            if (IsEncrypted == 1)
            {
                par.Decrypt(par.EncryptionPWD);
            }
            // Whole turns are removed so dL lies strictly between -2π and 2π; for example 7 rad
            // keeps 7 - 2π ≈ 0.717 and -7 rad becomes ≈ -0.717.
            if (dL > 0.0)
            {
                turns = (int)(dL / (Math.PI * 2.0));
                dL -= turns * 2.0 * Math.PI;
            }
            else
            {
                turns = (int)(dL / (Math.PI * (0.0 - 2.0)));
                dL += turns * 2.0 * Math.PI;
            }
            // If the longitude is still more than half a turn from the central meridian it is
            // moved by one turn toward it. For example Lo = 3 rad and dL = -3 rad give dL ≈ 3.283
            // rad.
            if (Math.Abs(dL - par.Lo) > Math.PI)
            {
                if (dL > 0.0)
                {
                    dL -= Math.PI * 2.0;
                }
                else
                {
                    dL += Math.PI * 2.0;
                }
            }
            isBand = false;
            switch (nModel)
            {
                case ProjectionEnum.Guas3:
                    isBand = true;
                    // The 3-degree zone number comes from the central meridian, for example Lo =
                    // 117 degrees gives 39; it is rounded, so 120 degrees gives 40.
                    par.Add = (int)Math.Round(par.Lo * 180.0 / Math.PI / 3.0);
                    Gauss_Btox(ea, ef, par.PH, par.Bc, dB, dL, ref H, par.Lo, ref dx, ref dy);
                    break;
                case ProjectionEnum.Guass6:
                    isBand = true;
                    // The 6-degree zone number is round((Lo° + 3)/6); for example Lo = 117° gives
                    // 120/6 = 20.
                    par.Add = (int)Math.Round((par.Lo * 180.0 / Math.PI + 3.0) / 6);
                    Gauss_Btox(ea, ef, par.PH, par.Bc, dB, dL, ref H, par.Lo, ref dx, ref dy);
                    break;
                case ProjectionEnum.Guass_Userdefine:
                    Gauss_Btox(ea, ef, par.PH, par.Bc, dB, dL, ref H, par.Lo, ref dx, ref dy);
                    break;
                case ProjectionEnum.Mecator:
                    Mercator_Btox(ea, ef, par.PH, par.Bc, dB, dL, par.Bo, par.Lo, ref dx, ref dy);
                    break;
                case ProjectionEnum.UTM:
                    UTM_Btox(ea, ef, par.PH, par.Bc, dB, dL, par.Lo, ref dx, ref dy);
                    break;
                case ProjectionEnum.TM_South:
                    UTM_South_Btox(ea, ef, par.PH, par.Bc, dB, dL, par.Lo, ref dx, ref dy);
                    break;
                case ProjectionEnum.Lambert_1CCP:
                    Lambert_CC1SP_Btox(ea, ef, par.Bo, par.Lo, par.Ko, dB, dL, ref dx, ref dy);
                    break;
                case ProjectionEnum.Lambert_2CCP:
                    Lambert_CC2SP_Btox(ea, ef, par.Bo, par.Lo, par.B1, par.B2, dB, dL, ref dx, ref dy);
                    break;
                case ProjectionEnum.Oblique_Stereo:
                case ProjectionEnum.Double_Stereographic:
                    Stereo_Oblique_Btox(ea, ef, par.Bo, par.Lo, par.Ko, dB, dL, ref dx, ref dy);
                    break;
                case ProjectionEnum.Mecator_Oblique:
                    Mecator_Oblique_Btox(ea, ef, par.Bo, par.Lo, par.Ko, par.B1, par.B2, dB, dL, ref dx, ref dy);
                    break;
                case ProjectionEnum.Mecator_Hotine_Oblique:
                    Mecator_HotineOblique_Btox(ea, ef, par.Bo, par.Lo, par.Ko, par.B1, par.B2, dB, dL, ref dx, ref dy);
                    break;
                case ProjectionEnum.CassiniSoldner:
                    cassini = new CassiniSoldner(par.Bo, par.Lo, ef, ea);
                    cassini.TransformValue(dB, dL, ref dx, ref dy);
                    break;
                case ProjectionEnum.Web_Mecator:
                    Web_Mecator_Btox(0.0, par.Lo, par.FN, par.FE, ea, dB, dL, ref dx, ref dy);
                    break;
            }
            // The listed models either receive par.Ko as an argument or, for Web Mercator, use no
            // scale, so only the others are scaled here.
            if (nModel != ProjectionEnum.Mecator_Oblique && nModel != ProjectionEnum.Mecator_Hotine_Oblique && nModel != ProjectionEnum.Lambert_1CCP && nModel != ProjectionEnum.Web_Mecator && nModel != ProjectionEnum.Oblique_Stereo && nModel != ProjectionEnum.Double_Stereographic)
            {
                dx = dx * par.Ko;
                dy = dy * par.Ko;
            }
            // Web Mercator receives its false offsets FN and FE inside its own routine, so the
            // NF/EF offsets are skipped for it.
            if (nModel != ProjectionEnum.Web_Mecator)
            {
                dx = dx + par.NF;
                dy = dy + par.EF;
            }
            // The zone number is prefixed to the easting as text, keeping five decimals. For
            // example Add = 39 and dy = 500123.45678 give 39500123.45678, with the original sign
            // restored.
            if (isBand && par.bAdd)
            {
                text = par.Add.ToString() + Math.Abs(dy).ToString("f5");
                value = double.Parse(text);
                if (dy < 0.0)
                {
                    dy = 0.0 - value;
                }
                else
                {
                    dy = value;
                }
            }
            // Sign flips come last, after offsets and the zone prefix, so xtoB must undo them
            // first.
            if (!bNorth)
            {
                dx = 0.0 - dx;
            }
            if (!bEast)
            {
                dy = 0.0 - dy;
            }
            // Re-encryption also covers par.Add, which may have been written above while par was
            // decrypted.
            if (IsEncrypted == 1)
            {
                par.Encrypt(par.EncryptionPWD);
            }
        }

        /// <summary>
        /// Inverse of Btox: turns plane dx, dy (and height dh for the Gauss models) back into
        /// latitude dB, longitude dL and dH. The steps run in the reverse order of Btox's
        /// post-processing. For the two Gauss zone models par.Add, and then par.Lo, may be
        /// rewritten.
        /// </summary>
        public static void xtoB(ProjectionEnum nModel, double ea, double ef, QUADATIAProjPars par, double dx, double dy, double dh, ref double dB, ref double dL, ref double dH, bool bNorth, bool bEast)
        {
            bool isBand;
            string absText, prefix, rest;
            CassiniSoldner cassini;
            if (IsEncrypted == 1)
            {
                par.Decrypt(par.EncryptionPWD);
            }
            isBand = false;
            switch (nModel)
            {
                case ProjectionEnum.Guas3:
                    isBand = true;
                    // Only when no zone is set yet is the zone derived from Lo, and Lo then snaps
                    // to that zone's central meridian. For example, 116.8° gives zone 39 and Lo =
                    // 117°. In the 6-degree case it gives zone 20 and (20·6 - 3)° = 117°.
                    if (par.Add == 0)
                    {
                        par.Add = (int)Math.Round(par.Lo * 180.0 / Math.PI / 3.0);
                        par.Lo = par.Add * 3 * Math.PI / 180.0;
                    }
                    break;
                case ProjectionEnum.Guass6:
                    isBand = true;
                    if (par.Add == 0)
                    {
                        par.Add = (int)Math.Round((par.Lo * 180.0 / Math.PI + 3.0) / 6);
                        par.Lo = (par.Add * 6 - 3) * Math.PI / 180.0;
                    }
                    break;
            }
            // Signs are restored before the zone prefix is stripped, because stripping works on
            // the absolute value.
            if (!bNorth)
            {
                dx = 0.0 - dx;
            }
            if (!bEast)
            {
                dy = 0.0 - dy;
            }
            // The prefix is removed by character count, not compared with Add, so dy must already
            // carry the zone digits. For example Add = 39 and 39500123.45678 leave 500123.45678.
            if (isBand && par.bAdd && par.Add != 0)
            {
                absText = Math.Abs(dy).ToString("f5");
                prefix = par.Add.ToString();
                rest = absText.Substring(prefix.Length, absText.Length - prefix.Length);
                if (dy < 0.0)
                {
                    dy = 0.0 - double.Parse(rest);
                }
                else
                {
                    dy = double.Parse(rest);
                }
            }
            // Offsets and scale are removed in the reverse order of Btox, with the same model
            // exclusions, so a Btox/xtoB pair on identical par values cancels these steps.
            if (nModel != ProjectionEnum.Web_Mecator)
            {
                dx -= par.NF;
                dy -= par.EF;
            }
            if (nModel != ProjectionEnum.Mecator_Oblique && nModel != ProjectionEnum.Mecator_Hotine_Oblique && nModel != ProjectionEnum.Lambert_1CCP && nModel != ProjectionEnum.Web_Mecator && nModel != ProjectionEnum.Oblique_Stereo && nModel != ProjectionEnum.Double_Stereographic)
            {
                dx /= par.Ko;
                dy /= par.Ko;
            }
            switch (nModel)
            {
                case ProjectionEnum.Guas3:
                    Gauss_xtoB(ea, ef, par.PH, par.Bc, dx, dy, dh, par.Lo, ref dB, ref dL, ref dH);
                    break;
                case ProjectionEnum.Guass6:
                    Gauss_xtoB(ea, ef, par.PH, par.Bc, dx, dy, dh, par.Lo, ref dB, ref dL, ref dH);
                    break;
                case ProjectionEnum.Guass_Userdefine:
                    Gauss_xtoB(ea, ef, par.PH, par.Bc, dx, dy, dh, par.Lo, ref dB, ref dL, ref dH);
                    break;
                case ProjectionEnum.Mecator:
                    Mercator_xtoB(ea, ef, par.PH, par.Bc, dx, dy, par.Bo, par.Lo, ref dB, ref dL);
                    break;
                case ProjectionEnum.UTM:
                    UTM_xtoB(ea, ef, par.PH, par.Bc, dx, dy, par.Lo, ref dB, ref dL);
                    break;
                case ProjectionEnum.TM_South:
                    UTM_South_xtoB(ea, ef, par.PH, par.Bc, dx, dy, par.Lo, ref dB, ref dL);
                    break;
                case ProjectionEnum.Lambert_1CCP:
                    Lambert_CC1SP_xtoB(ea, ef, par.Bo, par.Lo, par.Ko, dx, dy, ref dB, ref dL);
                    break;
                case ProjectionEnum.Lambert_2CCP:
                    Lambert_CC2SP_xtoB(ea, ef, par.Bo, par.Lo, par.B1, par.B2, dx, dy, ref dB, ref dL);
                    break;
                case ProjectionEnum.Oblique_Stereo:
                case ProjectionEnum.Double_Stereographic:
                    Stereo_Oblique_xtoB(ea, ef, par.Bo, par.Lo, par.Ko, dx, dy, ref dB, ref dL);
                    break;
                case ProjectionEnum.Mecator_Oblique:
                    Mecator_Oblique_xtoB(ea, ef, par.Bo, par.Lo, par.Ko, par.B1, par.B2, dx, dy, ref dB, ref dL);
                    break;
                case ProjectionEnum.Mecator_Hotine_Oblique:
                    Mecator_HotineOblique_xtoB(ea, ef, par.Bo, par.Lo, par.Ko, par.B1, par.B2, dx, dy, ref dB, ref dL);
                    break;
                case ProjectionEnum.CassiniSoldner:
                    cassini = new CassiniSoldner(par.Bo, par.Lo, ef, ea);
                    cassini.ReverseValue(dx, dy, ref dB, ref dL);
                    break;
                case ProjectionEnum.Web_Mecator:
                    Web_Mecator_xtoB(0.0, par.Lo, par.FN, par.FE, ea, dx, dy, ref dB, ref dL);
                    break;
            }
            if (IsEncrypted == 1)
            {
                par.Encrypt(par.EncryptionPWD);
            }
        }

        /// <summary>
        /// Gauss-Krüger forward projection of B, L (radians) about central meridian L0. It uses
        /// none of the height expansion or e2formula handling of Gauss_Btox. f is the inverse
        /// flattening, and m_x is northing, m_y easting, without scale or false offsets.
        /// </summary>
        public static void Gauss_BL2xy000(double a, double f, double B, double L, double L0, ref double m_x, ref double m_y)
        {
            // With f as inverse flattening this equals 2/f - 1/f², the first e2 formula listed
            // beside e2formula.
            double e2 = 1.0 - Math.Pow(1.0 - 1.0 / f, 2.0);
            double dl, t, lcos, eta2, n;
            double c0 = 1.0 + 0.75 * e2 + 0.703125 * Math.Pow(e2, 2.0) + 0.68359375 * Math.Pow(e2, 3.0) + 0.67291259765625 * Math.Pow(e2, 4.0);
            double c1 = -0.5 * (0.75 * e2 + 15.0 / 16.0 * Math.Pow(e2, 2.0) + 1.025390625 * Math.Pow(e2, 3.0) + 1.07666015625 * Math.Pow(e2, 4.0));
            double c2 = 0.25 * (0.234375 * Math.Pow(e2, 2.0) + 0.41015625 * Math.Pow(e2, 3.0) + 0.538330078125 * Math.Pow(e2, 4.0));
            double c3 = -1.0 / 6.0 * (0.068359375 * Math.Pow(e2, 3.0) + 0.15380859375 * Math.Pow(e2, 4.0));
            double c4 = 0.00240325927734375 * Math.Pow(e2, 4.0);
            // t = tanB, lcos = longitude difference times cosB, eta2 = e'²·cos²B and n is the
            // prime-vertical radius of curvature N. The series below are powers of lcos.
            dl = L - L0;
            t = Math.Tan(B);
            lcos = dl * Math.Cos(B);
            eta2 = e2 / (1.0 - e2) * Math.Pow(Math.Cos(B), 2.0);
            n = a / Math.Sqrt(1.0 - e2 * Math.Pow(Math.Sin(B), 2.0));
            // The c0..c4 sine series in B gives the meridian arc length from the equator, which is
            // the northing on the central meridian.
            double arc = a * (1.0 - e2) * (c0 * B + c1 * Math.Sin(2.0 * B) + c2 * Math.Sin(4.0 * B) + c3 * Math.Sin(6.0 * B) + c4 * Math.Sin(8.0 * B));
            // The northing adds even powers of lcos up to the sixth and the easting odd powers up
            // to the fifth, so accuracy falls off with distance from L0.
            m_x = arc + 0.5 * n * t * Math.Pow(lcos, 2.0) + 1.0 / 24.0 * (5.0 - Math.Pow(t, 2.0) + 9.0 * eta2 + 4.0 * Math.Pow(eta2, 2.0)) * n * t * Math.Pow(lcos, 4.0) + 1.0 / 720.0 * (61.0 - 58.0 * Math.Pow(t, 2.0) + Math.Pow(t, 4.0)) * n * t * Math.Pow(lcos, 6.0);
            m_y = n * lcos + 1.0 / 6.0 * (1.0 - Math.Pow(t, 2.0) + eta2) * n * Math.Pow(lcos, 3.0) + 1.0 / 120.0 * (5.0 - 18.0 * Math.Pow(t, 2.0) + Math.Pow(t, 4.0) + 14.0 * eta2 - 58.0 * eta2 * Math.Pow(t, 2.0)) * n * Math.Pow(lcos, 5.0);
        }

        /// <summary>
        /// Gauss-Krüger forward projection used by Btox. It matches Gauss_BL2xy000 except that e2
        /// may follow e2formula and, when H0 is non-zero, the ellipsoid and point are first
        /// adjusted through EllipsoidExpand. In that case the input height H is also updated.
        /// </summary>
        public static void Gauss_Btox(double a, double f, double H0, double B0, double B, double L, ref double H, double L0, ref double m_x, ref double m_y)
        {
            double e2 = 1.0 - Math.Pow(1.0 - 1.0 / f, 2.0);
            double dl, t, lcos, eta2, n, c0, c1, c2, c3, c4, arc, semiMinor, deltaA, deltaF, inverseF, deltaB, deltaL, deltaH;
            // Mathematically this gives the same e2 as above, computed through the semi-minor axis
            // instead.
            if (e2formula == 1)
            {
                semiMinor = a * ((f - 1.0) / f);
                e2 = (a * a - semiMinor * semiMinor) / (a * a);
            }
            deltaA = 0.0;
            deltaF = 0.0;
            // With zero H0 the ellipsoid and the point are used unchanged and H is not touched.
            if (H0 != 0.0)
            {
                switch (expandmethod)
                {
                    case ExpandMethod.expand:
                        EllipsoidExpand.Init(a, f, B0, L0, H0, expandmethod);
                        break;
                    case ExpandMethod.translation:
                        // Only the translation method receives the height with its sign reversed;
                        // the other three methods pass H0 as given.
                        EllipsoidExpand.Init(a, f, B0, L0, 0.0 - H0, expandmethod);
                        break;
                    case ExpandMethod.morph:
                        EllipsoidExpand.Init(a, f, B0, L0, H0, expandmethod);
                        break;
                    case ExpandMethod.unknow:
                        EllipsoidExpand.Init(a, f, B0, L0, H0, expandmethod);
                        break;
                }
                // EllipsoidExpand keeps state from Init, so the deltas must be read after it. a
                // and f are changed first, then the point's B, L and H are shifted before the
                // series uses them.
                deltaA = EllipsoidExpand.GetDeltaA();
                deltaF = EllipsoidExpand.GetDeltaF();
                inverseF = 1.0 / f + deltaF;
                a += deltaA;
                f = 1.0 / inverseF;
                semiMinor = a * ((f - 1.0) / f);
                e2 = (a * a - semiMinor * semiMinor) / (a * a);
                deltaB = EllipsoidExpand.GetDeltaB(B, L, H);
                deltaL = EllipsoidExpand.GetDeltaL(B, L, H);
                deltaH = EllipsoidExpand.GetDeltaH(B, L, H);
                B += deltaB;
                L += deltaL;
                H = H + deltaH;
            }
            c0 = 1.0 + 0.75 * e2 + 0.703125 * Math.Pow(e2, 2.0) + 0.68359375 * Math.Pow(e2, 3.0) + 0.67291259765625 * Math.Pow(e2, 4.0);
            c1 = -0.5 * (0.75 * e2 + 15.0 / 16.0 * Math.Pow(e2, 2.0) + 1.025390625 * Math.Pow(e2, 3.0) + 1.07666015625 * Math.Pow(e2, 4.0));
            c2 = 0.25 * (0.234375 * Math.Pow(e2, 2.0) + 0.41015625 * Math.Pow(e2, 3.0) + 0.538330078125 * Math.Pow(e2, 4.0));
            c3 = -1.0 / 6.0 * (0.068359375 * Math.Pow(e2, 3.0) + 0.15380859375 * Math.Pow(e2, 4.0));
            c4 = 0.00240325927734375 * Math.Pow(e2, 4.0);
            dl = L - L0;
            t = Math.Tan(B);
            lcos = dl * Math.Cos(B);
            eta2 = e2 / (1.0 - e2) * Math.Pow(Math.Cos(B), 2.0);
            n = a / Math.Sqrt(1.0 - e2 * Math.Pow(Math.Sin(B), 2.0));
            arc = a * (1.0 - e2) * (c0 * B + c1 * Math.Sin(2.0 * B) + c2 * Math.Sin(4.0 * B) + c3 * Math.Sin(6.0 * B) + c4 * Math.Sin(8.0 * B));
            m_x = arc + 0.5 * n * t * Math.Pow(lcos, 2.0) + 1.0 / 24.0 * (5.0 - Math.Pow(t, 2.0) + 9.0 * eta2 + 4.0 * Math.Pow(eta2, 2.0)) * n * t * Math.Pow(lcos, 4.0) + 1.0 / 720.0 * (61.0 - 58.0 * Math.Pow(t, 2.0) + Math.Pow(t, 4.0)) * n * t * Math.Pow(lcos, 6.0);
            m_y = n * lcos + 1.0 / 6.0 * (1.0 - Math.Pow(t, 2.0) + eta2) * n * Math.Pow(lcos, 3.0) + 1.0 / 120.0 * (5.0 - 18.0 * Math.Pow(t, 2.0) + Math.Pow(t, 4.0) + 14.0 * eta2 - 58.0 * eta2 * Math.Pow(t, 2.0)) * n * Math.Pow(lcos, 5.0);
        }
        /// <summary>
        /// Normal Mercator forward projection with standard parallel B0 and central meridian L0.
        /// The semi-major axis is first enlarged by a height term built from h at latitude Bc. m_x
        /// is radius times the isometric latitude and m_y is radius times the longitude difference.
        /// </summary>
        public static void Mercator_Btox(double a, double f, double h, double Bc, double B, double L, double B0, double L0, ref double m_x, ref double m_y)
        {
            double ecc, radius, q, q0, offset, heightExpand;
            double e2 = 1.0 - Math.Pow(1.0 - 1.0 / f, 2.0);
            // The enlargement is h·(1 - e²·sin²Bc)/√(1 - e²), added to a before any radius is
            // computed.
            heightExpand = h * (1.0 - e2 * Math.Pow(Math.Sin(Bc), 2.0)) / Math.Sqrt(1.0 - e2);
            a += heightExpand;
            ecc = Math.Sqrt(1.0 - Math.Pow(1.0 - 1.0 / f, 2.0));
            // radius is the parallel radius N(B0)·cosB0, which scales both axes so the standard
            // parallel is true to scale.
            radius = a * Math.Cos(B0) / Math.Sqrt(1.0 - Math.Pow(ecc * Math.Sin(B0), 2.0));
            q0 = Math.Tan(Math.PI / 4.0 + B0 / 2.0) * Math.Pow((1.0 - ecc * Math.Sin(B0)) / (1.0 + ecc * Math.Sin(B0)), ecc / 2.0);
            // Dividing by Log10(e) turns the base-10 logarithm into a natural one, giving the
            // isometric latitude of B0.
            q0 = Math.Log10(q0) / Math.Log10(e);
            offset = 0.0 - radius * q0;
            q = Math.Tan(Math.PI / 4.0 + B / 2.0) * Math.Pow((1.0 - ecc * Math.Sin(B)) / (1.0 + ecc * Math.Sin(B)), ecc / 2.0);
            q = Math.Log10(q) / Math.Log10(e);
            // The offset -radius·q0 is applied only when |B0| is below sj_sjX; otherwise the
            // northing is radius·q alone.
            if (Math.Abs(B0) < sj_sjX)
            {
                m_x = radius * q + offset;
            }
            else
            {
                m_x = radius * q;
            }
            // The easting is linear in longitude, L - L0 in radians, scaled by the same parallel
            // radius.
            m_y = radius * (L - L0);
        }
    }
}
