namespace QUADATIA.CoordLib
{
    /// <summary>
    /// 双三次B样条: the uniform cubic B-spline over a 4×4 block of grid nodes.
    /// </summary>
    public class BSplineInterpolation
    {
        /// <summary>
        /// Coefficient of t^k (row) in each basis function (column) for nodes −1, 0, 1, 2.
        /// </summary>
        static readonly double[,] basis =
        {
            { 1 / 6.0, 4 / 6.0, 1 / 6.0, 0 },
            { -3 / 6.0, 0, 3 / 6.0, 0 },
            { 3 / 6.0, -6 / 6.0, 3 / 6.0, 0 },
            { -1 / 6.0, 3 / 6.0, -3 / 6.0, 1 / 6.0 }
        };

        double shiftValue;

        /// <summary>
        /// monomials[1..16] = x^a·y^b (x fastest), nodes[1..16] the block row by row from the
        /// node below and left of the cell.
        /// </summary>
        public void doBSInterpolation(double[] monomials, double[] nodes)
        {
            double sum = 0;
            for (int b = 0; b < 4; b++)
                for (int a = 0; a < 4; a++)
                {
                    double c = 0;
                    for (int j = 0; j < 4; j++)
                        for (int i = 0; i < 4; i++)
                            c += basis[a, i] * basis[b, j] * nodes[1 + i + 4 * j];
                    sum += c * monomials[1 + a + 4 * b];
                }
            shiftValue = sum;
        }

        public double getShift_value()
        {
            return shiftValue;
        }
    }
}
