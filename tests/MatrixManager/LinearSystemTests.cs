using System.Threading.Tasks;
using MatrixManager;
using Xunit;

namespace Tests.MatrixManager
{
    public class LinearSystemTests
    {
        // Springs ground-1-2-3 (ground spring kg, the others 1), assembled element by element;
        // with kg = 1, K = [2 -1 0; -1 2 -1; 0 -1 1]. DOFs past the third get no stiffness.
        private static LinearSystem Chain(double kg, int n = 3)
        {
            LinearSystem ls = new LinearSystem(n);
            ls.K.Sum(0, 0, kg);
            for (int e = 0; e < 2; e++)
            {
                ls.K.Sum(e, e, 1); ls.K.Sum(e, e + 1, -1);
                ls.K.Sum(e + 1, e, -1); ls.K.Sum(e + 1, e + 1, 1);
            }
            return ls;
        }

        [Fact]
        public void SolvesSpringChainAndKeepsB()
        {
            LinearSystem ls = Chain(1);
            for (int i = 0; i < 3; i++)
                ls.SetB(i, 1);
            Assert.Equal(0, ls.numericFactorization());
            ls.Solve();
            Assert.Equal(new[] { 3.0, 5.0, 6.0 }, new[] { ls.GetX(0), ls.GetX(1), ls.GetX(2) }, new Tol());
            Assert.Equal(1.0, ls.GetB(2));

            // K x rebuilt from the compressed columns gives b back.
            double[] kx = new double[3];
            for (int c = 0; c < 3; c++)
                for (int p = ls.K.Ap[c]; p < ls.K.Ap[c + 1]; p++)
                    kx[ls.K.Ai[p]] += ls.K.Ax[p] * ls.GetX(c);
            Assert.Equal(new[] { 1.0, 1.0, 1.0 }, kx, new Tol());

            // SparseMatrix.Solve fills the caller's array (EigenvalueSolver passes it through a parameter).
            double[] lhs = new double[3];
            double[] same = lhs;
            ls.K.Solve(new[] { 1.0, 0, 0 }, ref same);
            Assert.Equal(new[] { 1.0, 1.0, 1.0 }, lhs, new Tol());
        }

        [Fact]
        public void SumbModalInParallelGivesRowProducts()
        {
            int n = 200;
            LinearSystem ls = new LinearSystem(n);
            SparseMatrix a = new SparseMatrix(n);
            for (int i = 0; i < n; i++)
            {
                ls.SetX(i, i + 1);
                a.Sum(i, i, 2);
                if (i + 1 < n) a.Sum(i, i + 1, 1);
            }
            Parallel.For(0, n, i => { ls.SumbModal(i, a); });
            for (int i = 0; i < n; i++)
                Assert.Equal(2.0 * (i + 1) + (i + 1 < n ? i + 2 : 0), ls.GetB(i));
        }

        [Theory]
        [InlineData(0.0, 3)]  // no ground spring: the chain slides as a rigid body
        [InlineData(1.0, 4)]  // a fourth DOF that no element reaches
        public void SingularStiffnessIsReported(double kg, int n)
        {
            LinearSystem ls = Chain(kg, n);
            ls.SetB(0, 1);
            Assert.NotEqual(0, ls.numericFactorization());
            Assert.Equal(1, ls.Solve());
            Assert.Equal(0.0, ls.GetX(0));
        }

        private class Tol : System.Collections.Generic.IEqualityComparer<double>
        {
            public bool Equals(double a, double b) { return System.Math.Abs(a - b) < 1e-9; }
            public int GetHashCode(double v) { return 0; }
        }
    }
}
