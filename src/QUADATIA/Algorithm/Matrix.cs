using System;
using MathNet.Numerics.LinearAlgebra;

namespace QUADATIA.Algorithm
{
    /// <summary>
    /// 矩阵: a resizable dense matrix of doubles with the operations the coordinate library uses.
    /// The decompositions are done by MathNet.Numerics.
    /// </summary>
    public class Matrix
    {
        private double[,] elements;
        private double eps = 0.0;

        public Matrix() : this(1, 1) { }

        public Matrix(int nRows, int nCols)
        {
            elements = new double[nRows, nCols];
        }

        /// <summary>
        /// 以行优先的数组初始化
        /// </summary>
        public Matrix(int nRows, int nCols, double[] value) : this(nRows, nCols)
        {
            for (int i = 0; i < nRows; i++)
                for (int j = 0; j < nCols; j++)
                    elements[i, j] = value[i * nCols + j];
        }

        public Matrix(Matrix other)
        {
            elements = (double[,])other.elements.Clone();
            eps = other.eps;
        }

        private Matrix(Matrix<double> m)
        {
            elements = m.ToArray();
        }

        public int Rows { get { return elements.GetLength(0); } }

        public int Columns { get { return elements.GetLength(1); } }

        /// <summary>
        /// 精度: singular values at or below it count as zero in InvertUV (0: every non-zero one is kept).
        /// </summary>
        public double Eps
        {
            get { return eps; }
            set { eps = value; }
        }

        public double this[int row, int col]
        {
            get { return elements[row, col]; }
            set { elements[row, col] = value; }
        }

        private Matrix<double> ToMathNet()
        {
            return Matrix<double>.Build.DenseOfArray(elements);
        }

        public Matrix Transpose()
        {
            return new Matrix(ToMathNet().Transpose());
        }

        public static Matrix operator +(Matrix a, Matrix b)
        {
            return new Matrix(a.ToMathNet() + b.ToMathNet());
        }

        public static Matrix operator -(Matrix a, Matrix b)
        {
            return new Matrix(a.ToMathNet() - b.ToMathNet());
        }

        public static Matrix operator *(Matrix a, Matrix b)
        {
            return new Matrix(a.ToMathNet() * b.ToMathNet());
        }

        public static Matrix operator *(Matrix a, double d)
        {
            return new Matrix(a.ToMathNet() * d);
        }

        /// <summary>
        /// 求矩阵的秩
        /// </summary>
        public int ComputeRankGauss()
        {
            return ToMathNet().Rank();
        }

        /// <summary>
        /// 求广义逆: this = U·S·V', AP = V·S⁺·U', keeping every singular value above eps (a matrix
        /// of full rank gets its true inverse). Returns false when the decomposition fails.
        /// </summary>
        public bool InvertUV(Matrix mtxAP, Matrix mtxU, Matrix mtxV, double eps)
        {
            try
            {
                var svd = ToMathNet().Svd(true);
                Vector<double> s = svd.S;
                Matrix<double> sPlus = Matrix<double>.Build.Dense(Columns, Rows);
                for (int i = 0; i < s.Count; i++)
                    if (s[i] > eps)
                        sPlus[i, i] = 1.0 / s[i];
                mtxU.elements = svd.U.ToArray();
                mtxV.elements = svd.VT.Transpose().ToArray();
                mtxAP.elements = (svd.VT.Transpose() * sPlus * svd.U.Transpose()).ToArray();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 求逆矩阵
        /// </summary>
        public Matrix InvertGaussJordan()
        {
            return new Matrix(ToMathNet().Inverse());
        }
    }
}
