/*
 * Fits transformation parameters to control points by least squares. It covers height-correction
 * surfaces fitted to the difference between two heights per point, a four-parameter planar
 * similarity transform from source to destination coordinates, and three- or seven-parameter
 * shifts between geocentric coordinates. GetHFixPar picks a fitter by model and rejects any result
 * holding NaN, and HFixCalus later evaluates a fitted height model at a point and turns the
 * variance matrix D into a standard deviation there. Several fitters share SolveLeastSquares,
 * which takes a row-major design matrix, an observation array and a scratch array of rows squared.
 * The static fields processingmode, IsEncrypted and helmertformula flip signs, unpack stored
 * parameters or choose a solver.
 */
namespace QUADATIA.CoordLib
{
    using System;
    using System.Collections.Generic;

    public partial class Coord
    {
        /// <summary>
        /// Fits the six-term surface A + Bx + Cy + Dx² + Ey² + Fxy to Z − H by repeated least
        /// squares. Each pass fits only the residuals left by the current parameters and adds the
        /// corrections it finds. On return, fSigma0 holds the root-mean-square residual, fSigmaHd
        /// holds the unit-weight standard deviation with n − 6 redundancy, and mtrQ0H holds N⁻¹
        /// scaled by that deviation squared. GetHFixPar passes its rms, sigma and D here, and
        /// HFixCalus uses D later.
        /// </summary>
        private static ZHDHFixPar GetHFixParCurve(QUADATIACalusH[] pXYZArray, ref double fSigma0, ref double fSigmaHd, ref Algorithm.Matrix mtrQ0H)
        {
            int length = pXYZArray.Length;
            double[] destinationArray = new double[6];
            // The last point becomes the origin. Its coordinates are returned as X0 and Y0, so
            // HFixCalus can shift query points the same way before evaluating the surface. Working
            // relative to it keeps the x², y² and xy terms far smaller than raw coordinates would
            // make them.
            double x = pXYZArray[length - 1].X;
            double y = pXYZArray[length - 1].Y;
            int index = 0;
            while (index < length)
            {
                // This changes the caller's array elements. Afterwards the last point sits at (0,
                // 0), so passing the same array again gives X0 = Y0 = 0 with coordinates still
                // relative to the first origin.
                pXYZArray[index].X -= x;
                pXYZArray[index].Y -= y;
                index++;
            }
            Algorithm.Matrix mtrX = new Algorithm.Matrix(length, 1);
            // On later passes this keeps the previous inverse whenever InvertUV reports failure.
            Algorithm.Matrix mtrInvN = new Algorithm.Matrix(0, 0);
            double num6 = 0.0;
            double num8 = 0.0;
            // Every point gets a 1×1 weight of 1. So the weighted sums (num8, mtrY) equal the
            // unweighted ones (num6, mtrV) until the corrections are subtracted.
            List<Algorithm.Matrix> list = new List<Algorithm.Matrix> ();
            index = 0;
            while (index < length)
            {
                Algorithm.Matrix item = new Algorithm.Matrix(1, 1);
                item[0, 0] = 1.0;
                list.Add(item);
                index++;
            }
            long num9 = 0L;
            do
            {
                Algorithm.Matrix mtrN = new Algorithm.Matrix(6, 6);
                Algorithm.Matrix mtrY = new Algorithm.Matrix(6, 1);
                Algorithm.Matrix mtrV = new Algorithm.Matrix(6, 1);
                Algorithm.Matrix matrix5 = new Algorithm.Matrix(1, 6);
                Algorithm.Matrix matrix6 = new Algorithm.Matrix(1, 1);
                // All sums restart each pass because they are built from the residuals of the
                // current parameters.
                num6 = 0.0;
                num8 = 0.0;
                index = 0;
                while (index < length)
                {
                    // Design row [1, x, y, x², y², xy] for this point, in the order of
                    // destinationArray and of par A..F.
                    matrix5[0, 0] = 1.0;
                    matrix5[0, 1] = pXYZArray[index].X;
                    matrix5[0, 2] = pXYZArray[index].Y;
                    matrix5[0, 3] = pXYZArray[index].X * pXYZArray[index].X;
                    matrix5[0, 4] = pXYZArray[index].Y * pXYZArray[index].Y;
                    matrix5[0, 5] = pXYZArray[index].X * pXYZArray[index].Y;
                    // Observed difference minus the current surface. On the first pass all
                    // parameters are 0, so a point with Z = 10.3 and H = 10.0 gives a residual of
                    // 0.3.
                    matrix6[0, 0] = ((pXYZArray[index].Z - pXYZArray[index].H) - ((((((matrix5[0, 0] * destinationArray[0]) + (matrix5[0, 1] * destinationArray[1])) + (matrix5[0, 2] * destinationArray[2])) + (matrix5[0, 3] * destinationArray[3])) + (matrix5[0, 4] * destinationArray[4])) + (matrix5[0, 5] * destinationArray[5])));
                    num6 += ((matrix6.Transpose() * matrix6)[0, 0]);
                    num8 += ((matrix6.Transpose() * list[index]) * matrix6)[0, 0];
                    // Accumulates the normal matrix N = Σ aᵀPa and the right-hand side Σ aᵀPv.
                    mtrN += ((matrix5.Transpose() * list[index]) * matrix5);
                    mtrY += ((matrix5.Transpose() * list[index]) * matrix6);
                    mtrV += (matrix5.Transpose() * matrix6);
                    index++;
                }
                mtrN.ComputeRankGauss();
                // The inversion works on a copy so that mtrN itself is not altered. When InvertUV
                // returns true, its first output matrix is used as N⁻¹.
                Algorithm.Matrix mtrN2 = new Algorithm.Matrix(mtrN);
                Algorithm.Matrix matrix8 = new Algorithm.Matrix();
                Algorithm.Matrix matrix9 = new Algorithm.Matrix();
                Algorithm.Matrix matrix10 = new Algorithm.Matrix();
                if (mtrN2.InvertUV(matrix8, matrix9, matrix10, matrix10.Eps))
                {
                    mtrInvN = matrix8;
                }
                // Solves the normal equations for this pass's parameter corrections.
                mtrX = mtrInvN * mtrY;
                // vᵀPv − Yᵀx is the weighted sum of squared residuals left after applying the
                // corrections.
                num8 -= ((mtrY.Transpose() * mtrX)[0, 0]);
                // With exactly six points there is no redundancy, so the deviation is set to 0.
                // With fewer than six the divisor is negative, and Math.Sqrt of a negative number
                // returns NaN.
                if ((length - 6) == 0)
                {
                    num8 = 0.0;
                }
                else
                {
                    num8 = Math.Sqrt(num8 / (length - 6));
                }
                num6 -= ((mtrV.Transpose() * mtrX)[0, 0]);
                // This divides by n rather than n − 6, so it is a plain root-mean-square of the
                // remaining residuals.
                num6 = Math.Sqrt(num6 / length);
                // Covariance of the parameters, σ0² · N⁻¹. HFixCalus propagates it to a single
                // point as a·D·aᵀ.
                Algorithm.Matrix matrix11 = mtrInvN * (num8 * num8);
                mtrQ0H = matrix11;
                index = 0;
                while (index < 6)
                {
                    // Applies the corrections to the running parameters.
                    destinationArray[index] = destinationArray[index] + mtrX[index, 0];
                    index++;
                }
                // The loop stops after 10 passes, or once the constant correction is at most 0.005
                // and each other correction at most 1e-7. The surface is linear in its parameters,
                // so a pass started from a previous solution normally gives near-zero corrections
                // and ends the loop.
                num9 += 1L;
            }
            while ((num9 < 10L) && ((Math.Abs(mtrX[0, 0]) > 0.005) || (Math.Abs(mtrX[1, 0]) > 1E-07) || (Math.Abs(mtrX[2, 0]) > 1E-07) || (Math.Abs(mtrX[3, 0]) > 1E-07) || (Math.Abs(mtrX[4, 0]) > 1E-07) || (Math.Abs(mtrX[5, 0]) > 1E-07)));
            // The outputs come from the last pass only.
            fSigma0 = num6;
            fSigmaHd = num8;
            ZHDHFixPar par = new ZHDHFixPar {
                A = destinationArray[0],
                B = destinationArray[1],
                C = destinationArray[2],
                D = destinationArray[3],
                E = destinationArray[4],
                F = destinationArray[5],
                X0 = x,
                Y0 = y
            };
            return par;
        }

        /// <summary>
        /// Picks the fitter for Model and writes its parameters to par, its variance matrix to D,
        /// and its two deviations to rms and sigma. It returns false if any exception is thrown or
        /// if any coefficient A..F is NaN. For None, nothing is fitted and par stays as passed in.
        /// </summary>
        public static bool GetHFixPar(QUADATIACalusH[] pXYZArray, HFixEnum Model, ref ZHDHFixPar par, ref Algorithm.Matrix D, ref double rms, ref double sigma)
        {
            try
            {
                // A plane needs three points. With only two, a third point is built so the Pane
                // fitter has a determined system.
                if ((Model == HFixEnum.Pane) && (pXYZArray.Length == 2))
                {
                    double num2;
                    QUADATIACalusH item = pXYZArray[0];
                    QUADATIACalusH h2 = pXYZArray[1];
                    double num = h2.X - item.X;
                    double num9 = h2.Y - item.Y;
                    // Math.Atan of |dy|/|dx| lies in [0, π/2]. When dx is 0 the ratio is infinite
                    // and gives π/2. When both differences are 0 the ratio is NaN, and the NaN
                    // runs through to the built point.
                    double num10 = Math.Atan(Math.Abs(num9) / Math.Abs(num));
                    // Turns the reference angle into a full bearing from the first point to the
                    // second. The first matching branch wins, so points on an axis take the
                    // earlier branch. Example: dx = −1 and dy = 1 give π/4, and the second branch
                    // makes it 3π/4.
                    if ((num >= 0.0) && (num9 >= 0.0))
                    {
                        num10 = num10;
                    }
                    else if ((num <= 0.0) && (num9 >= 0.0))
                    {
                        num10 = 3.1415926535897931 - num10;
                    }
                    else if ((num >= 0.0) && (num9 <= 0.0))
                    {
                        num10 = 2.0 * 3.1415926535897931 - num10;
                    }
                    else if ((num <= 0.0) && (num9 <= 0.0))
                    {
                        num10 = 3.1415926535897931 + num10;
                    }
                    // Keeps the bearing within [0, 2π).
                    if (num10 >= (2.0 * 3.1415926535897931))
                    {
                        num10 -= 2.0 * 3.1415926535897931;
                    }
                    if (num10 < 0.0)
                    {
                        num10 += 2.0 * 3.1415926535897931;
                    }
                    // Bearing − π/2 + π equals bearing + π/2, the direction at right angles to the
                    // baseline.
                    double num11 = (num10 - (3.1415926535897931 / 2)) + 3.1415926535897931;
                    if (num11 >= (2.0 * 3.1415926535897931))
                    {
                        num11 -= 2.0 * 3.1415926535897931;
                    }
                    if (num11 < 0.0)
                    {
                        num11 += 2.0 * 3.1415926535897931;
                    }
                    // The third point lies at the baseline's length from the first point. For
                    // points (0, 0) and (1, 0), the bearing 0 becomes π/2 and the third point is
                    // (0, 1): the three points form a right isosceles triangle.
                    double d = Math.Sqrt((num9 * num9) + (num * num));
                    double x = item.X + (d * Math.Cos(num11));
                    num2 = item.Y + (d * Math.Sin(num11));
                    // The built point takes the mean Z and mean H of the pair, so its Z − H is the
                    // mean of the two differences.
                    QUADATIACalusH h3 = new QUADATIACalusH {
                        X = x,
                        Y = num2,
                        Z = (item.Z + h2.Z) / 2.0,
                        H = (item.H + h2.H) / 2.0
                    };
                    QUADATIACalusH[] hArray = new QUADATIACalusH[] { item, h2, h3 };
                    // Only the local reference is replaced; the caller's array keeps its two
                    // points.
                    pXYZArray = hArray;
                }
                switch (Model)
                {
                    case HFixEnum.None:
                        break;

                    case HFixEnum.Constant:
                        par = GetHFixParConstant(pXYZArray, ref rms, ref sigma, ref D);
                        break;

                    case HFixEnum.Pane:
                        par = GetHFixParPane(pXYZArray, ref rms, ref sigma, ref D);
                        break;

                    case HFixEnum.Curve:
                        par = GetHFixParCurve(pXYZArray, ref rms, ref sigma, ref D);
                        break;

                    case HFixEnum.CurveLine:
                        par = GetHFixParPolyCurve(pXYZArray, ref rms, ref sigma, ref D);
                        break;

                    default:
                        break;
                }
                // A NaN in any coefficient resets par to a fresh value and fails. rms, sigma and D
                // may already hold what the fitter wrote.
                if ((((double.IsNaN(par.A) || double.IsNaN(par.B)) || (double.IsNaN(par.C) || double.IsNaN(par.D))) || double.IsNaN(par.E)) || double.IsNaN(par.F))
                {
                    par = new ZHDHFixPar();
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Evaluates the fitted height correction at (x, y). For the Constant, Pane and Curve
        /// models it also sets sigma to √(a·D·aᵀ), where a is the design row for that model. So D
        /// must be 1×1, 3×3 or 6×6 to match. For None and CurveLine, sigma is left unchanged.
        /// </summary>
        public static double HFixCalus(HFixEnum Model, ZHDHFixPar par, double x, double y, Algorithm.Matrix D, ref double sigma)
        {
            // When IsEncrypted is 1, par is decrypted for the calculation. The matching Encrypt
            // call before returning must be kept, so that par is left in its stored form.
            if (IsEncrypted == 1)
            {
                par.Decrypt(par.EncryptionPWD);
            }
            // The unshifted x is kept for CurveLine, which is a polynomial in raw x alone and
            // ignores y, X0 and Y0.
            double num = x;
            // The same origin shift GetHFixParCurve applied to the fit points, so x and y here
            // match the coordinates the parameters were fitted in.
            x -= par.X0;
            y -= par.Y0;
            double num3 = 0.0;
            double[] mtrMatrixValue = new double[0];
            Algorithm.Matrix a = new Algorithm.Matrix(0, 0);
            Algorithm.Matrix matrix2 = new Algorithm.Matrix(0, 0);
            switch (Model)
            {
                case HFixEnum.None:
                    num3 = 0.0;
                    break;

                case HFixEnum.Constant:
                    mtrMatrixValue = new double[1];
                    mtrMatrixValue[0] = 1.0;
                    // For a constant model the design row is [1], so sigma is √D[0,0]. For
                    // example, D = [[0.0004]] gives sigma = 0.02.
                    a = new Algorithm.Matrix(1, 1, mtrMatrixValue);
                    matrix2 = (a * D) * a.Transpose();
                    sigma = Math.Sqrt(matrix2[0, 0]);
                    // processingmode picks the sign of the constant only. The Pane and Curve cases
                    // return their polynomial as fitted.
                    if (processingmode == 0)
                    {
                        num3 = par.A;
                    }
                    else
                    {
                        num3 = -par.A;
                    }
                    break;

                case HFixEnum.Pane:
                    mtrMatrixValue = new double[3];
                    mtrMatrixValue[0] = 1.0;
                    mtrMatrixValue[1] = x;
                    mtrMatrixValue[2] = y;
                    // The row [1, x, y] matches the plane parameters A, B and C.
                    a = new Algorithm.Matrix(1, 3, mtrMatrixValue);
                    matrix2 = (a * D) * a.Transpose();
                    sigma = Math.Sqrt(matrix2[0, 0]);
                    num3 = (par.A + (par.B * x)) + (par.C * y);
                    break;

                case HFixEnum.Curve:
                    mtrMatrixValue = new double[6];
                    mtrMatrixValue[0] = 1.0;
                    mtrMatrixValue[1] = x;
                    mtrMatrixValue[2] = y;
                    mtrMatrixValue[3] = x * x;
                    mtrMatrixValue[4] = y * y;
                    mtrMatrixValue[5] = x * y;
                    // The row [1, x, y, x², y², xy] matches the parameter order used in
                    // GetHFixParCurve.
                    a = new Algorithm.Matrix(1, 6, mtrMatrixValue);
                    matrix2 = (a * D) * a.Transpose();
                    sigma = Math.Sqrt(matrix2[0, 0]);
                    num3 = ((((par.A + (par.B * x)) + (par.C * y)) + (par.D * Math.Pow(x, 2.0))) + (par.E * Math.Pow(y, 2.0))) + (par.F * x * y);
                    break;

                case HFixEnum.CurveLine:
                    num3 = (par.A + (par.B * num)) + (par.C * num * num);
                    break;

                default:
                    break;
            }
            if (IsEncrypted == 1)
            {
                par.Encrypt(par.EncryptionPWD);
            }
            return num3;
        }

        /// <summary>
        /// Fits a model to the first nUsed points and discards the deviations and covariance. Only
        /// the Constant case uses nUsed; the other models pass the whole array to their fitters. It
        /// returns false when nUsed is outside 1..Length, when any exception is thrown, or when a
        /// coefficient is NaN.
        /// </summary>
        public static bool GetHFixPar(QUADATIACalusH[] pXYZArray, int nUsed, HFixEnum Model, ref ZHDHFixPar par)
        {
            double fSigma0 = 0.0;
            double fSigmaHd = 0.0;
            Algorithm.Matrix mtrQ0H = new Algorithm.Matrix(0, 0);
            try
            {
                if ((nUsed > pXYZArray.Length) || (nUsed < 1))
                {
                    return false;
                }
                // num is the parameter count per model. For None it stays 0, no case below runs,
                // par is left as passed in, and the result is true unless par already holds NaN.
                int num = 0;
                switch (Model)
                {
                    case HFixEnum.Constant:
                        num = 1;
                        break;

                    case HFixEnum.Pane:
                        num = 3;
                        break;

                    case HFixEnum.Curve:
                        num = 6;
                        break;

                    case HFixEnum.CurveLine:
                        num = 3;
                        break;
                }
                // The row-major nUsed × num design matrix, the observations, and an nUsed × nUsed
                // scratch array for SolveLeastSquares.
                double[] mtrMatrixValue = new double[nUsed * num];
                double[] destinationArray = new double[nUsed];
                double[] array = new double[nUsed * nUsed];
                int nRows = nUsed;
                int nColumns = num;
                int index = 0;
                switch (Model)
                {
                    case HFixEnum.Constant:
                        for (index = 0; index < nUsed; index++)
                        {
                            // With a design column of all ones, the least-squares constant is the
                            // mean difference: differences 0.10, 0.12 and 0.14 give A = 0.12.
                            mtrMatrixValue[index * num] = 1.0;
                            // The sign of the observation depends on processingmode, as does the
                            // sign HFixCalus applies to A.
                            if (processingmode == 0)
                            {
                                destinationArray[index] = pXYZArray[index].Z - pXYZArray[index].H;
                            }
                            else
                            {
                                destinationArray[index] = pXYZArray[index].H - pXYZArray[index].Z;
                            }
                        }
                        // A nonzero return from SolveLeastSquares is taken as success, with the
                        // solution in the first entries of destinationArray. On zero, A keeps
                        // whatever value it had before.
                        index = SolveLeastSquares(mtrMatrixValue, nRows, nColumns, destinationArray, array);
                        if (index != 0)
                        {
                            par.A = destinationArray[0];
                        }
                        break;

                    case HFixEnum.Pane:
                        par = GetHFixParPane(pXYZArray, ref fSigma0, ref fSigmaHd, ref mtrQ0H);
                        break;

                    case HFixEnum.Curve:
                        par = GetHFixParCurve(pXYZArray, ref fSigma0, ref fSigmaHd, ref mtrQ0H);
                        break;

                    case HFixEnum.CurveLine:
                        par = GetHFixParPolyCurve(pXYZArray, ref fSigma0, ref fSigmaHd, ref mtrQ0H);
                        break;
                }
                if ((((double.IsNaN(par.A) || double.IsNaN(par.B)) || (double.IsNaN(par.C) || double.IsNaN(par.D))) || double.IsNaN(par.E)) || double.IsNaN(par.F))
                {
                    par = new ZHDHFixPar();
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fits the plane H − Z = H0 + Kb'·(X − X̄) + Kl'·(Y − Ȳ) over the first nUsed points. The
        /// slopes are stored multiplied by 1e6, and the centroid is stored as N0 and E0.
        /// </summary>
        private static bool GetTGOHFixPar(QUADATIACalusH[] pXYZArray, int nUsed, ref ZHDTGOHFixPar TGOHFixPar)
        {
            if ((nUsed > pXYZArray.Length) || (nUsed < 1))
            {
                return false;
            }
            int num = 3;
            double[] mtrMatrixValue = new double[nUsed * num];
            double[] destinationArray = new double[nUsed];
            double[] array = new double[nUsed * nUsed];
            int nRows = nUsed;
            int nColumns = num;
            int index = 0;
            double num5 = 0.0;
            double num6 = 0.0;
            for (index = 0; index < nUsed; index++)
            {
                num5 += pXYZArray[index].X;
                num6 += pXYZArray[index].Y;
            }
            // Centering on the mean keeps the constant term at the centroid and the slopes
            // independent of the coordinate offset.
            num5 /= nUsed;
            num6 /= nUsed;
            for (index = 0; index < nUsed; index++)
            {
                mtrMatrixValue[index * num] = 1.0;
                mtrMatrixValue[(index * num) + 1] = pXYZArray[index].X - num5;
                mtrMatrixValue[(index * num) + 2] = pXYZArray[index].Y - num6;
                destinationArray[index] = pXYZArray[index].H - pXYZArray[index].Z;
            }
            index = SolveLeastSquares(mtrMatrixValue, nRows, nColumns, destinationArray, array);
            if (index != 0)
            {
                TGOHFixPar.H0 = destinationArray[0];
                // A slope of 2e-6 height units per coordinate unit is stored as 2.
                TGOHFixPar.Kb = destinationArray[1] * 1000000.0;
                TGOHFixPar.Kl = destinationArray[2] * 1000000.0;
                TGOHFixPar.N0 = num5;
                TGOHFixPar.E0 = num6;
            }
            // A singular system (for example, points on one line) gives no parameters.
            return index != 0;
        }

        /// <summary>
        /// Fits a plane to the first nUsed points, treating X and Y as angles in radians. The plane
        /// is fitted about an origin at the mean rounded to a whole arcminute. nUsed is not checked
        /// against the array length here.
        /// </summary>
        private static bool GetFreeHFixPar(QUADATIACalusH[] pXYZArray, int nUsed, ref QUADATIAFreeHFixPar par)
        {
            double num = 0.0;
            double num2 = 0.0;
            int index = 0;
            while (index < nUsed)
            {
                num += pXYZArray[index].X;
                num2 += pXYZArray[index].Y;
                index++;
            }
            // 3437.7467707849396 is 180·60/π, so the mean becomes arcminutes. Adding 0.5 and
            // casting rounds a non-negative value to a whole minute, and multiplying by π/10800
            // converts back to radians. A mean of 0.5 rad gives 1718.87′, which rounds to 1719′,
            // about 0.50004 rad.
            par.B0 = (((int) (((num * 3437.7467707849396) / nUsed) + 0.5))) * 3.1415926535897931 / 10800.0;
            par.L0 = (((int) (((num2 * 3437.7467707849396) / nUsed) + 0.5))) * 3.1415926535897931 / 10800.0;
            int nColumns = 3;
            double[] mtrMatrixValue = new double[nUsed * nColumns];
            double[] destinationArray = new double[nUsed];
            double[] array = new double[nUsed * nUsed];
            index = 0;
            while (index < nUsed)
            {
                mtrMatrixValue[index * nColumns] = 1.0;
                mtrMatrixValue[(index * nColumns) + 1] = pXYZArray[index].X - par.B0;
                mtrMatrixValue[(index * nColumns) + 2] = pXYZArray[index].Y - par.L0;
                // The observation is H − Z, like GetTGOHFixPar.
                destinationArray[index] = pXYZArray[index].H - pXYZArray[index].Z;
                index++;
            }
            int num4 = SolveLeastSquares(mtrMatrixValue, nUsed, nColumns, destinationArray, array);
            if (num4 != 0)
            {
                // All three results are negated, so par describes Z − H rather than the H − Z that
                // was fitted.
                par.H0 = -destinationArray[0];
                par.Kb = -destinationArray[1];
                par.Kl = -destinationArray[2];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fits a planar similarity transform DX' = DX + K(SX·cosT − SY·sinT), DY' = DY + K(SY·cosT
        /// + SX·sinT). T and K come in closed form from the centred sums, and the translation comes
        /// from a least-squares solve. Only the first nNum elements are read, and at least two are
        /// required.
        /// </summary>
        public static bool GetFourPar(QUADATIACalusFour[] pFourArray, int nNum, ref QUADATIAFourPar fPar)
        {
            double num5;
            double num6;
            double num7;
            double num8;
            double num9;
            double num10;
            double num11;
            double num12;
            double num13;
            int num = nNum;
            if (num < 2)
            {
                return false;
            }
            // A centred copy, so the caller's array is not changed.
            QUADATIACalusFour[] fourArray = new QUADATIACalusFour[nNum];
            double num2 = 0.0;
            num8 = num2;
            num9 = num2;
            num10 = num2;
            num11 = num2;
            int index = 0;
            while (index < num)
            {
                num11 += pFourArray[index].SX;
                num10 += pFourArray[index].SY;
                num9 += pFourArray[index].DX;
                num8 += pFourArray[index].DY;
                index++;
            }
            num11 /= num;
            num10 /= num;
            num9 /= num;
            num8 /= num;
            for (index = 0; index < num; index++)
            {
                fourArray[index].SX = pFourArray[index].SX - num11;
                fourArray[index].SY = pFourArray[index].SY - num10;
                fourArray[index].DX = pFourArray[index].DX - num9;
                fourArray[index].DY = pFourArray[index].DY - num8;
            }
            double num3 = 0.0;
            num13 = num3;
            num12 = num3;
            num7 = num3;
            num6 = num3;
            num5 = num3;
            double num14 = num3;
            double num15 = num3;
            double num16 = num3;
            double num17 = num3;
            double num18 = num3;
            for (index = 0; index < num; index++)
            {
                // Over the centred points, num7 = Σ(dy·sx − sy·dx) and num12 = Σ(sx·dx + sy·dy)
                // give K·sinT and K·cosT up to the factor num13 = Σ(sx² + sy²).
                num18 += fourArray[index].DY * fourArray[index].SX;
                num17 += fourArray[index].SY * fourArray[index].DX;
                num16 += fourArray[index].SX * fourArray[index].DX;
                num15 += fourArray[index].SY * fourArray[index].DY;
                num14 += fourArray[index].SX * fourArray[index].SX;
                num5 += fourArray[index].SY * fourArray[index].SY;
            }
            num7 = num18 - num17;
            num12 = num16 + num15;
            num13 = num14 + num5;
            // Degenerate geometry, such as all points coinciding, fails and leaves fPar unchanged.
            // A zero cross sum alone is a quarter-turn rotation, which atan2 still gives.
            if ((num7 == 0.0 && num12 == 0.0) || (num13 == 0.0))
            {
                return false;
            }
            // Example: sources (1, 0) and (−1, 0) with destinations (0, 2) and (0, −2) give num7 =
            // 4, num12 = 0 and num13 = 2. So T = atan2(4, 0) = π/2 and K = 4/2 = 2.
            num6 = Math.Atan2(num7, num12);
            num10 = Math.Sqrt((num7 * num7) + (num12 * num12)) / num13;
            // Each point contributes two rows, [1, 0] for X and [0, 1] for Y. So the solve returns
            // the mean of each residual component as DX and DY.
            double[] mtrMatrixValue = new double[(num * 2) * 2];
            double[] destinationArray = new double[num * 2];
            double[] array = new double[(num * 2) * (num * 2)];
            index = 0;
            while (index < num)
            {
                int num22 = 0;
                mtrMatrixValue[(index * 4) + (num22 * 2)] = 1.0;
                mtrMatrixValue[((index * 4) + 1) + (num22 * 2)] = 0.0;
                num22++;
                mtrMatrixValue[(index * 4) + (num22 * 2)] = 0.0;
                mtrMatrixValue[((index * 4) + 1) + (num22 * 2)] = 1.0;
                // The residuals use the raw, uncentred source and destination coordinates, so the
                // translation found applies to raw coordinates.
                destinationArray[index * 2] = ((pFourArray[index].DX - (((pFourArray[index].SX * Math.Cos(num6)) * num10)))) + ((pFourArray[index].SY * Math.Sin(num6)) * num10);
                destinationArray[(index * 2) + 1] = ((pFourArray[index].DY - (((pFourArray[index].SY * Math.Cos(num6)) * num10)))) - ((pFourArray[index].SX * Math.Sin(num6)) * num10);
                index++;
            }
            int nRows = num * 2;
            int nColumns = 2;
            int num21 = SolveLeastSquares(mtrMatrixValue, nRows, nColumns, destinationArray, array);
            // If SolveLeastSquares returns 0, fPar is not assigned, and the NaN check below sees
            // whatever values it already held.
            if (num21 != 0)
            {
                fPar.DX = destinationArray[0];
                fPar.DY = destinationArray[1];
                fPar.T = num6;
                fPar.K = num10;
            }
            if (((double.IsNaN(fPar.DX) || double.IsNaN(fPar.DY)) || double.IsNaN(fPar.T)) || double.IsNaN(fPar.K))
            {
                // A NaN in any field resets fPar to a fresh value and fails.
                fPar = new QUADATIAFourPar();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Finds rotation and scale in the same way as GetFourPar. The translation written here is
        /// the destination centroid minus the source centroid, with the source centroid stored as
        /// X0 and Y0.
        /// </summary>
        private static bool GetTGOFourPar(QUADATIACalusFour[] pFourArray, int nNum, ref ZHDTGOFourPar TGOFourPar)
        {
            double num2;
            double num3;
            double num4;
            double num11;
            double num12;
            double num13;
            double num14;
            double num15;
            double num16;
            int num = nNum;
            if (num < 2)
            {
                return false;
            }
            QUADATIACalusFour[] fourArray = new QUADATIACalusFour[nNum];
            double num5 = 0.0;
            num13 = num5;
            num12 = num5;
            num11 = num5;
            double x = num5;
            int index = 0;
            while (index < num)
            {
                x += pFourArray[index].SX;
                num11 += pFourArray[index].SY;
                num12 += pFourArray[index].DX;
                num13 += pFourArray[index].DY;
                index++;
            }
            x /= num;
            num11 /= num;
            num12 /= num;
            num13 /= num;
            num4 = x;
            num3 = num11;
            // Computed before centring: the mean DX minus the mean SX, and likewise for Y.
            num2 = num12 - x;
            double num9 = num13 - num11;
            for (index = 0; index < num; index++)
            {
                fourArray[index].SX = pFourArray[index].SX - x;
                fourArray[index].SY = pFourArray[index].SY - num11;
                fourArray[index].DX = pFourArray[index].DX - num12;
                fourArray[index].DY = pFourArray[index].DY - num13;
            }
            double num6 = 0.0;
            double num7 = 0.0;
            double num8 = 0.0;
            double num10 = 0.0;
            double num17 = 0.0;
            double num18 = 0.0;
            for (index = 0; index < num; index++)
            {
                num17 += fourArray[index].DY * fourArray[index].SX;
                num18 += fourArray[index].SY * fourArray[index].DX;
                num6 += fourArray[index].SX * fourArray[index].DX;
                num10 += fourArray[index].SY * fourArray[index].DY;
                num7 += fourArray[index].SX * fourArray[index].SX;
                num8 += fourArray[index].SY * fourArray[index].SY;
            }
            num14 = num17 - num18;
            num15 = num6 + num10;
            num16 = num7 + num8;
            // When the dot sum or the spread of the source points is zero, this returns true
            // without writing TGOFourPar.
            if ((num15 == 0.0) || (num16 == 0.0))
            {
                return true;
            }
            double num19 = Math.Atan2(num14, num15);
            double num20 = Math.Sqrt((num14 * num14) + (num15 * num15)) / num16;
            double[] mtrMatrixValue = new double[(num * 2) * 2];
            double[] destinationArray = new double[num * 2];
            double[] array = new double[(num * 2) * (num * 2)];
            index = 0;
            while (index < num)
            {
                int num22 = 0;
                mtrMatrixValue[(index * 4) + (num22 * 2)] = 1.0;
                mtrMatrixValue[((index * 4) + 1) + (num22 * 2)] = 0.0;
                num22++;
                mtrMatrixValue[(index * 4) + (num22 * 2)] = 0.0;
                mtrMatrixValue[((index * 4) + 1) + (num22 * 2)] = 1.0;
                destinationArray[index * 2] = ((pFourArray[index].DX - (((pFourArray[index].SX * Math.Cos(num19)) * num20)))) + ((pFourArray[index].SY * Math.Sin(num19)) * num20);
                destinationArray[(index * 2) + 1] = ((pFourArray[index].DY - (((pFourArray[index].SY * Math.Cos(num19)) * num20)))) - ((pFourArray[index].SX * Math.Sin(num19)) * num20);
                index++;
            }
            int nRows = num * 2;
            int nColumns = 2;
            int num21 = SolveLeastSquares(mtrMatrixValue, nRows, nColumns, destinationArray, array);
            // The solve's return value decides whether any field is written; its solution values
            // are not read. On a zero return the result is still true.
            if (num21 != 0)
            {
                TGOFourPar.DX = num2;
                TGOFourPar.DY = num9;
                TGOFourPar.T = num19;
                TGOFourPar.K = num20;
                TGOFourPar.X0 = num4;
                TGOFourPar.Y0 = num3;
            }
            return true;
        }

        /// <summary>
        /// Stores the destination centroid as DX and DY and the negated source centroid as X0 and
        /// Y0. Rotation T and scale K come from the centred sums, without any least-squares solve.
        /// </summary>
        private static bool GetFreeFourPar(QUADATIACalusFour[] pFourArray, int nNum, ref QUADATIAFreeFourPar FreeFourPar)
        {
            double num4;
            double num5;
            double num6;
            double num7;
            double num8;
            double num9;
            double num10;
            double num11;
            double num12;
            double num = nNum;
            if (num < 2)
            {
                return false;
            }
            QUADATIACalusFour[] fourArray = new QUADATIACalusFour[nNum];
            double num2 = 0.0;
            num12 = num2;
            num11 = num2;
            num10 = num2;
            num9 = num2;
            int index = 0;
            while (index < num)
            {
                num9 += pFourArray[index].SX;
                num10 += pFourArray[index].SY;
                num11 += pFourArray[index].DX;
                num12 += pFourArray[index].DY;
                index++;
            }
            num9 /= num;
            num10 /= num;
            num11 /= num;
            num12 /= num;
            // These four fields are written before the degenerate check. An early return therefore
            // leaves the centroids set while T and K keep their previous values.
            FreeFourPar.DX = num11;
            FreeFourPar.DY = num12;
            FreeFourPar.X0 = -num9;
            FreeFourPar.Y0 = -num10;
            for (index = 0; index < num; index++)
            {
                fourArray[index].SX = pFourArray[index].SX - num9;
                fourArray[index].SY = pFourArray[index].SY - num10;
                fourArray[index].DX = pFourArray[index].DX - num11;
                fourArray[index].DY = pFourArray[index].DY - num12;
            }
            double num3 = 0.0;
            num8 = num3;
            num7 = num3;
            num6 = num3;
            num5 = num3;
            num4 = num3;
            for (index = 0; index < num; index++)
            {
                num3 += fourArray[index].DY * fourArray[index].SX;
                num4 += fourArray[index].SY * fourArray[index].DX;
                num5 += fourArray[index].SX * fourArray[index].DX;
                num6 += fourArray[index].SY * fourArray[index].DY;
                num7 += fourArray[index].SX * fourArray[index].SX;
                num8 += fourArray[index].SY * fourArray[index].SY;
            }
            double num13 = num3 - num4;
            double num16 = num5 + num6;
            double num17 = num7 + num8;
            // When the dot sum or the spread of the source points is zero, this returns true
            // without setting T and K.
            if ((num16 == 0.0) || (num17 == 0.0))
            {
                return true;
            }
            double num14 = Math.Atan2(num13, num16);
            double num15 = Math.Sqrt((num13 * num13) + (num16 * num16)) / num17;
            FreeFourPar.T = num14;
            FreeFourPar.K = num15;
            return true;
        }

        /// <summary>
        /// Fits a datum shift between two ellipsoids. Geocentric source points come from B, L, H on
        /// the ellipsoid sa, sf. Reference points come from projected x, y, h, which are
        /// unprojected with xtoB on da, df using the projection par and then converted with BtoX.
        /// The result is false for None and whenever a parameter is NaN.
        /// </summary>
        public static bool GetSevenPar(QUADATIACalusSeven[] pSevenArray, ConvertEnum nConvert, ProjectionEnum nModel, QUADATIAProjPars par, double sa, double sf, double da, double df, ref QUADATIASevenPar sevenPar)
        {
            int length = pSevenArray.GetLength(0);
            bool flag = false;
            switch (nConvert)
            {
                case ConvertEnum.None:
                    break;

                case ConvertEnum.Bursa:
                {
                    double num8;
                    ZHDPT[] lptSource = new ZHDPT[length];
                    ZHDPT[] lptRef = new ZHDPT[length];
                    int index = 0;
                    while (index < length)
                    {
                        // These locals hold the source X, Y and Z first. They are then reused for
                        // the latitude and longitude that xtoB returns.
                        double lpt = 0.0;
                        double num3 = 0.0;
                        double num4 = 0.0;
                        double num16 = 0.0;
                        double num6 = 0.0;
                        double num7 = 0.0;
                        BtoX(sa, sf, pSevenArray[index].B, pSevenArray[index].L, pSevenArray[index].H, ref lpt, ref num3, ref num4);
                        lptSource[index].X = lpt;
                        lptSource[index].Y = num3;
                        lptSource[index].Z = num4;
                        num8 = 0.0;
                        // The height xtoB returns goes into num8 and is not read; the next BtoX
                        // uses the input h.
                        xtoB(nModel, da, df, par, pSevenArray[index].x, pSevenArray[index].y, pSevenArray[index].h, ref lpt, ref num3, ref num8, true, true);
                        BtoX(da, df, lpt, num3, pSevenArray[index].h, ref num16, ref num6, ref num7);
                        lptRef[index].X = num16;
                        lptRef[index].Y = num6;
                        lptRef[index].Z = num7;
                        index++;
                    }
                    // When helmertformula is 1, SevenParSolver is used and success is set without
                    // a check. Any other value uses GetSevenPar_Bursa, which reports its own
                    // success.
                    if (helmertformula == 1)
                    {
                        Helmert.SevenParSolver solver = new Helmert.SevenParSolver(lptSource, lptRef);
                        sevenPar = solver.Solve();
                        flag = true;
                    }
                    else
                    {
                        flag = GetSevenPar_Bursa(length, lptSource, lptRef, ref sevenPar);
                    }
                    break;
                }
                case ConvertEnum.Onetouch:
                    // This model takes the raw points and both ellipsoids and does its own
                    // conversion.
                    flag = GetSevenPar_FourHelmert(pSevenArray, length, nModel, sa, sf, da, df, par, ref sevenPar);
                    break;

                case ConvertEnum.Modensky:
                {
                    ZHDPT[] ptArray3 = new ZHDPT[length];
                    ZHDPT[] ptArray4 = new ZHDPT[length];
                    for (int i = 0; i < length; i++)
                    {
                        double num19 = 0.0;
                        double num20 = 0.0;
                        double num21 = 0.0;
                        double num22 = 0.0;
                        double num23 = 0.0;
                        double num24 = 0.0;
                        BtoX(sa, sf, pSevenArray[i].B, pSevenArray[i].L, pSevenArray[i].H, ref num19, ref num20, ref num21);
                        ptArray3[i].X = num19;
                        ptArray3[i].Y = num20;
                        ptArray3[i].Z = num21;
                        // Unlike the Bursa case, the height xtoB returns is written into the input
                        // element's h. That updated value then feeds BtoX and stays in the
                        // caller's array.
                        xtoB(nModel, da, df, par, pSevenArray[i].x, pSevenArray[i].y, pSevenArray[i].h, ref num19, ref num20, ref pSevenArray[i].h, true, true);
                        BtoX(da, df, num19, num20, pSevenArray[i].h, ref num22, ref num23, ref num24);
                        ptArray4[i].X = num22;
                        ptArray4[i].Y = num23;
                        ptArray4[i].Z = num24;
                    }
                    // The parameters are solved from the same pairs of geocentric points as in the
                    // Bursa case.
                    flag = GetThreePar_Molodensky(length, ptArray3, ptArray4, ref sevenPar);
                    break;
                }
            }
            // A NaN in any of the seven parameters resets sevenPar to a fresh value and fails the
            // fit.
            if ((((double.IsNaN(sevenPar.DX) || double.IsNaN(sevenPar.DY)) || (double.IsNaN(sevenPar.DZ) || double.IsNaN(sevenPar.WX))) || ((double.IsNaN(sevenPar.WY) || double.IsNaN(sevenPar.WZ)) || double.IsNaN(sevenPar.K))))
            {
                flag = false;
                sevenPar = new QUADATIASevenPar();
            }
            return flag;
        }
    }
}
