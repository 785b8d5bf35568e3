using System;
using System.Collections.Generic;
using CSparse;
using CSparse.Double.Factorization;

namespace MatrixManager
{
    /// <summary>
    /// Square sparse matrix of order N. Entries are assembled with Sum/Set and read back in
    /// compressed-column form (Ap, Ai, Ax), built on demand from the current entries. Solve
    /// factorises the matrix (sparse LU) and keeps the factors until an entry changes.
    /// </summary>
    public class SparseMatrix
    {
        private readonly Dictionary<int, double>[] _rows;
        private readonly object _lock = new object();
        private int[] _ap;
        private int[] _ai;
        private double[] _ax;
        private SparseLU _lu;
        private int _factorStatus = -1;

        public SparseMatrix(int n)
        {
            N = n;
            _rows = new Dictionary<int, double>[n];
            for (int i = 0; i < n; i++)
                _rows[i] = new Dictionary<int, double>();
        }

        public int N { get; private set; }

        /// <summary>Column starts (N + 1 entries).</summary>
        public int[] Ap
        {
            get { Compress(); return _ap; }
        }

        /// <summary>Row index of each stored entry, ascending within a column.</summary>
        public int[] Ai
        {
            get { Compress(); return _ai; }
        }

        /// <summary>Value of each stored entry.</summary>
        public double[] Ax
        {
            get { Compress(); return _ax; }
        }

        /// <summary>Adds v to entry (i, j).</summary>
        public void Sum(int i, int j, double v)
        {
            double old;
            _rows[i].TryGetValue(j, out old);
            _rows[i][j] = old + v;
            Changed();
        }

        public double Read(int i, int j)
        {
            double v;
            _rows[i].TryGetValue(j, out v);
            return v;
        }

        /// <summary>Row i times x.</summary>
        internal double RowTimes(int i, Vector x)
        {
            double s = 0.0;
            foreach (KeyValuePair<int, double> e in _rows[i])
                s += e.Value * x[e.Key];
            return s;
        }

        public Vector MultiplyVector(Vector x)
        {
            Vector y = new Vector(N);
            for (int i = 0; i < N; i++)
                y[i] = RowTimes(i, x);
            return y;
        }

        /// <summary>Factorises the matrix unless its factors are current: 0 = done, 1 = singular.</summary>
        public int Factorize()
        {
            lock (_lock)
            {
                if (_factorStatus >= 0)
                    return _factorStatus;
                Compress();
                try
                {
                    var a = new CSparse.Double.SparseMatrix(N, N, _ax, _ai, _ap);
                    _lu = SparseLU.Create(a, ColumnOrdering.MinimumDegreeAtPlusA, 1.0);
                    _factorStatus = 0;
                }
                catch (Exception)
                {
                    // CSparse finds no pivot in a column: the matrix is singular.
                    _lu = null;
                    _factorStatus = 1;
                }
                return _factorStatus;
            }
        }

        /// <summary>
        /// Solves this * lhs = rhs, factorising first if needed; lhs is filled in place when it has
        /// the right size. Returns 0, or 1 (lhs untouched) when the matrix is singular.
        /// </summary>
        public int Solve(double[] rhs, ref double[] lhs)
        {
            if (Factorize() != 0)
                return 1;
            if (lhs == null || lhs.Length != N)
                lhs = new double[N];
            _lu.Solve((double[])rhs.Clone(), lhs);
            return 0;
        }

        private void Changed()
        {
            _ap = null;
            _factorStatus = -1;
            _lu = null;
        }

        private void Compress()
        {
            lock (_lock)
            {
                if (_ap != null)
                    return;
                int[] ap = new int[N + 1];
                for (int i = 0; i < N; i++)
                    foreach (int j in _rows[i].Keys)
                        ap[j + 1]++;
                for (int j = 0; j < N; j++)
                    ap[j + 1] += ap[j];
                int[] next = (int[])ap.Clone();
                int[] ai = new int[ap[N]];
                double[] ax = new double[ap[N]];
                // Rows are visited in ascending order, so each column's rows come out sorted.
                for (int i = 0; i < N; i++)
                    foreach (KeyValuePair<int, double> e in _rows[i])
                    {
                        ai[next[e.Key]] = i;
                        ax[next[e.Key]++] = e.Value;
                    }
                _ai = ai;
                _ax = ax;
                _ap = ap;
            }
        }
    }
}
