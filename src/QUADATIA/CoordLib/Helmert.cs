using System;
using MathNet.Numerics.LinearAlgebra;

namespace QUADATIA.CoordLib
{
    /// <summary>
    /// 严密七参数: the seven parameters of the rigorous model dst = D + (1 + K·1e-6)·R·src
    /// (R = Rx(WX)·Ry(WY)·Rz(WZ), as Coord.X2XBursa applies it), by iterated least squares.
    /// </summary>
    public static class Helmert
    {
        public class SevenParSolver
        {
            readonly ZHDPT[] src, dst;

            public SevenParSolver(ZHDPT[] src, ZHDPT[] dst)
            {
                this.src = src;
                this.dst = dst;
            }

            public QUADATIASevenPar Solve()
            {
                double[] p = new double[7];
                int n = src.Length;
                for (int iter = 0; iter < 10; iter++)
                {
                    var A = Matrix<double>.Build.Dense(3 * n, 7);
                    var l = Vector<double>.Build.Dense(3 * n);
                    for (int i = 0; i < n; i++)
                    {
                        double[] f0 = Apply(p, src[i]);
                        double[] d = { dst[i].X, dst[i].Y, dst[i].Z };
                        for (int k = 0; k < 3; k++)
                            l[3 * i + k] = d[k] - f0[k];
                        for (int c = 0; c < 7; c++)
                        {
                            double h = c < 3 ? 1e-3 : (c < 6 ? 1e-9 : 1e-3);
                            double[] q = (double[])p.Clone();
                            q[c] += h;
                            double[] f1 = Apply(q, src[i]);
                            for (int k = 0; k < 3; k++)
                                A[3 * i + k, c] = (f1[k] - f0[k]) / h;
                        }
                    }
                    Vector<double> dp = A.QR().Solve(l);
                    double step = 0;
                    for (int c = 0; c < 7; c++)
                    {
                        p[c] += dp[c];
                        step = Math.Max(step, Math.Abs(dp[c]) * (c >= 3 && c < 6 ? 1e6 : 1));
                    }
                    if (step < 1e-9)
                        break;
                }
                return new QUADATIASevenPar { DX = p[0], DY = p[1], DZ = p[2], WX = p[3], WY = p[4], WZ = p[5], K = p[6] };
            }

            static double[] Apply(double[] p, ZHDPT s)
            {
                var sp = new QUADATIASevenPar { DX = p[0], DY = p[1], DZ = p[2], WX = p[3], WY = p[4], WZ = p[5], K = p[6] };
                double X = s.X, Y = s.Y, Z = s.Z;
                Coord.Rotate(sp, ref X, ref Y, ref Z, false);
                return new[] { X, Y, Z };
            }
        }
    }
}
