using System;

namespace MatrixManager
{
    /// <summary>
    /// The system K x = b of order N, with the mass matrix M beside it. x and b are the live
    /// vectors; GetX() and GetB() return copies that later changes do not touch.
    /// </summary>
    public class LinearSystem
    {
        public SparseMatrix K;
        public SparseMatrix M;
        public Vector x;
        public Vector b;

        public LinearSystem(int n)
        {
            N = n;
            K = new SparseMatrix(n);
            M = new SparseMatrix(n);
            x = new Vector(n);
            b = new Vector(n);
        }

        public int N { get; private set; }

        /// <summary>Factorises K: 0 = done, 1 = K is singular.</summary>
        public int numericFactorization()
        {
            return K.Factorize();
        }

        /// <summary>x = K^-1 b with the factors of K (computed here if K changed); b is kept.
        /// Returns 1 and leaves x as it was when K is singular.</summary>
        public int Solve()
        {
            double[] rhs = new double[N];
            for (int i = 0; i < N; i++)
                rhs[i] = b[i];
            double[] lhs = new double[N];
            if (K.Solve(rhs, ref lhs) != 0)
                return 1;
            for (int i = 0; i < N; i++)
                x[i] = lhs[i];
            return 0;
        }

        public double GetX(int i)
        {
            return x[i];
        }

        public void SetX(int i, double v)
        {
            x[i] = v;
        }

        public double GetB(int i)
        {
            return b[i];
        }

        public void SetB(int i, double v)
        {
            b[i] = v;
        }

        public Vector GetX()
        {
            return new Vector(x);
        }

        public Vector GetB()
        {
            return new Vector(b);
        }

        /// <summary>Copies the values of v into x.</summary>
        public void SetX(Vector v)
        {
            x.CopyFrom(v);
        }

        public double ReadK(int i, int j)
        {
            return K.Read(i, j);
        }

        /// <summary>The p-norm of x.</summary>
        public double GetxNorm(int p)
        {
            double s = 0.0;
            for (int i = 0; i < N; i++)
                s += Math.Pow(Math.Abs(x[i]), p);
            return Math.Pow(s, 1.0 / p);
        }

        /// <summary>b[i] += (row i of A) x. Calls for different i may run in parallel.</summary>
        public void SumbModal(int i, SparseMatrix A)
        {
            b[i] += A.RowTimes(i, x);
        }
    }
}
