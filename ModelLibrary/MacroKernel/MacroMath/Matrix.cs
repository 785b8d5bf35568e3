using System;

namespace ModelLibrary.MacroKernel.MacroMath
{
    /// <summary>
    /// Dense matrix of doubles (R rows, C columns). * is the matrix product, ~ the transpose.
    /// EigenProblem and GeneralizedEigenProblem are for symmetric matrices and return
    /// { eigenvalues on a diagonal, ascending; eigenvectors as columns }.
    /// </summary>
    public class Matrix
    {
        private readonly double[,] _a;

        /// <summary>A zero matrix; with identity set, ones on the main diagonal.</summary>
        public Matrix(int r, int c, bool identity)
        {
            _a = new double[r, c];
            if (identity)
                for (int i = 0; i < Math.Min(r, c); i++)
                    _a[i, i] = 1.0;
        }

        public Matrix(int r, int c) : this(r, c, false)
        {
        }

        public Matrix(double[,] a)
        {
            _a = (double[,])a.Clone();
        }

        public int R
        {
            get { return _a.GetLength(0); }
        }

        public int C
        {
            get { return _a.GetLength(1); }
        }

        public double this[int i, int j]
        {
            get { return _a[i, j]; }
            set { _a[i, j] = value; }
        }

        public static explicit operator double[,](Matrix m)
        {
            return (double[,])m._a.Clone();
        }

        public static Matrix operator *(Matrix a, Matrix b)
        {
            if (a.C != b.R)
                throw new ArgumentException("Matrix sizes do not match for the product.");
            Matrix r = new Matrix(a.R, b.C);
            for (int i = 0; i < a.R; i++)
                for (int k = 0; k < a.C; k++)
                {
                    double aik = a._a[i, k];
                    if (aik == 0.0)
                        continue;
                    for (int j = 0; j < b.C; j++)
                        r._a[i, j] += aik * b._a[k, j];
                }
            return r;
        }

        public static Matrix operator ~(Matrix a)
        {
            Matrix t = new Matrix(a.C, a.R);
            for (int i = 0; i < a.R; i++)
                for (int j = 0; j < a.C; j++)
                    t._a[j, i] = a._a[i, j];
            return t;
        }

        /// <summary>
        /// Eigenpairs of this symmetric matrix by cyclic Jacobi rotations: { diagonal of the
        /// eigenvalues in ascending order, orthonormal eigenvectors as columns }.
        /// </summary>
        public Matrix[] EigenProblem()
        {
            // Only square matrices have eigenpairs; the symmetry of the matrix itself is assumed
            // and not checked.
            if (R != C)
                throw new ArgumentException("The matrix is not square.");
            int n = R;
            // The rotations work on a copy, so this matrix is left unchanged. v starts as the
            // identity and collects the product of all rotations.
            double[,] a = (double[,])_a.Clone();
            Matrix v = new Matrix(n, n, true);
            // norm is the squared Frobenius norm. The stop test is relative to it, so scaling the
            // matrix does not change when it converges. For a zero matrix, norm and off are both 0
            // and the first test passes at once.
            double norm = 0.0;
            for (int i = 0; i < n; i++)
                for (int j = 0; j < n; j++)
                    norm += a[i, j] * a[i, j];
            bool converged = false;
            for (int sweep = 0; sweep < 100 && !converged; sweep++)
            {
                double off = 0.0;
                for (int p = 0; p < n; p++)
                    for (int q = p + 1; q < n; q++)
                        off += 2.0 * a[p, q] * a[p, q];
                // The test stops when the off-diagonal norm is at most 1e-14 of the whole norm
                // (1e-28 is that ratio squared).
                if (off <= 1e-28 * norm)
                {
                    converged = true;
                    break;
                }
                for (int p = 0; p < n - 1; p++)
                    for (int q = p + 1; q < n; q++)
                        if (a[p, q] != 0.0)
                            Rotate(a, v._a, n, p, q);
            }
            // After 100 sweeps without meeting the tolerance, the result is rejected rather than
            // returned half diagonalised.
            if (!converged)
                throw new ArgumentException("Jacobi rotations did not converge.");

            Matrix lambda = new Matrix(n, n);
            for (int i = 0; i < n; i++)
                lambda._a[i, i] = a[i, i];
            SortAscending(lambda, v);
            return new Matrix[] { lambda, v };
        }

        /// <summary>
        /// Eigenpairs of this * x = lambda * m * x, this symmetric and m symmetric positive
        /// definite, by the Cholesky reduction m = L L^T: { diagonal of the eigenvalues in
        /// ascending order, eigenvectors as columns, normalised so that X^T m X = I }.
        /// </summary>
        public Matrix[] GeneralizedEigenProblem(Matrix m)
        {
            if (R != C || m.R != m.C || m.R != R)
                throw new ArgumentException("The matrices are not square of the same size.");
            int n = R;
            double[,] l = Cholesky(m._a, n);

            // c = L^-1 A L^-T: y = L^-1 A, then c = L^-1 y^T (A symmetric).
            double[,] y = ForwardColumns(l, _a, n, false);
            // Because A is symmetric, y^T = A L^-T, so L^-1 y^T gives L^-1 A L^-T.
            double[,] c = ForwardColumns(l, y, n, true);
            // Rounding in the two solves leaves c slightly unsymmetric. Averaging the mirrored
            // entries restores the symmetry that the Jacobi rotations rely on.
            for (int i = 0; i < n; i++)
                for (int j = i + 1; j < n; j++)
                    c[i, j] = c[j, i] = 0.5 * (c[i, j] + c[j, i]);

            Matrix[] reduced = new Matrix(c).EigenProblem();

            // x = L^-T z, column by column.
            Matrix x = new Matrix(n, n);
            // This back substitution solves L^T x = z, reading (L^T)[i,k] as l[k,i]. Because the z
            // columns are orthonormal, X^T m X = Z^T Z = I.
            for (int col = 0; col < n; col++)
                for (int i = n - 1; i >= 0; i--)
                {
                    double s = reduced[1]._a[i, col];
                    for (int k = i + 1; k < n; k++)
                        s -= l[k, i] * x._a[k, col];
                    x._a[i, col] = s / l[i, i];
                }
            return new Matrix[] { reduced[0], x };
        }

        private static void Rotate(double[,] a, double[,] v, int n, int p, int q)
        {
            // t is the smaller root of t^2 + 2 theta t - 1 = 0, so |t| <= 1 and the angle is at
            // most 45 degrees. For example, a[p,p] = a[q,q] gives theta = 0, t = 1 and c = s =
            // 1/sqrt(2).
            double theta = (a[q, q] - a[p, p]) / (2.0 * a[p, q]);
            double t = (theta >= 0 ? 1.0 : -1.0) / (Math.Abs(theta) + Math.Sqrt(theta * theta + 1.0));
            double c = 1.0 / Math.Sqrt(t * t + 1.0);
            double s = t * c;
            // The first loop rotates the columns of a and the second the rows, giving J^T a J. v
            // is multiplied by J, so its columns stay orthonormal.
            for (int k = 0; k < n; k++)
            {
                double akp = a[k, p], akq = a[k, q];
                a[k, p] = c * akp - s * akq;
                a[k, q] = s * akp + c * akq;
            }
            for (int k = 0; k < n; k++)
            {
                double apk = a[p, k], aqk = a[q, k];
                a[p, k] = c * apk - s * aqk;
                a[q, k] = s * apk + c * aqk;
                double vkp = v[k, p], vkq = v[k, q];
                v[k, p] = c * vkp - s * vkq;
                v[k, q] = s * vkp + c * vkq;
            }
            // The entry that was annihilated is set to exactly zero, rather than left at its
            // rounding residue.
            a[p, q] = a[q, p] = 0.0;
        }

        private static void SortAscending(Matrix lambda, Matrix v)
        {
            int n = lambda.R;
            // This is a selection sort on the diagonal. Each swap moves the matching column of v
            // with its eigenvalue, so the pairs stay together. Equal values keep their order.
            for (int i = 0; i < n - 1; i++)
            {
                int min = i;
                for (int j = i + 1; j < n; j++)
                    if (lambda._a[j, j] < lambda._a[min, min])
                        min = j;
                if (min == i)
                    continue;
                double swap = lambda._a[i, i];
                lambda._a[i, i] = lambda._a[min, min];
                lambda._a[min, min] = swap;
                for (int k = 0; k < v.R; k++)
                {
                    swap = v._a[k, i];
                    v._a[k, i] = v._a[k, min];
                    v._a[k, min] = swap;
                }
            }
        }

        /// <summary>Lower factor L of m = L L^T; ArgumentException when m is not positive definite.</summary>
        private static double[,] Cholesky(double[,] m, int n)
        {
            double[,] l = new double[n, n];
            for (int j = 0; j < n; j++)
            {
                double d = m[j, j];
                for (int k = 0; k < j; k++)
                    d -= l[j, k] * l[j, k];
                // Written as !(d > 0) so that a NaN pivot is rejected along with zero and negative
                // ones.
                if (!(d > 0.0))
                    throw new ArgumentException("The matrix is not positive definite.");
                l[j, j] = Math.Sqrt(d);
                for (int i = j + 1; i < n; i++)
                {
                    double s = m[i, j];
                    for (int k = 0; k < j; k++)
                        s -= l[i, k] * l[j, k];
                    l[i, j] = s / l[j, j];
                }
            }
            return l;
        }

        /// <summary>L^-1 b (or L^-1 b^T when transpose is set), column by column.</summary>
        private static double[,] ForwardColumns(double[,] l, double[,] b, int n, bool transpose)
        {
            double[,] r = new double[n, n];
            for (int col = 0; col < n; col++)
                for (int i = 0; i < n; i++)
                {
                    // With transpose set, row col of b is read as the column.
                    double s = transpose ? b[col, i] : b[i, col];
                    for (int k = 0; k < i; k++)
                        s -= l[i, k] * r[k, col];
                    r[i, col] = s / l[i, i];
                }
            return r;
        }
    }
}
