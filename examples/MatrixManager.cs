using System;
using MatrixManager;

namespace Examples
{
    /// <summary>Solves the spring chain ground-1-2-3 (unit springs) under unit loads and prints x.</summary>
    public static class MatrixManagerExample
    {
        public static void Run(string[] args)
        {
            LinearSystem ls = new LinearSystem(3);
            // The ground spring adds 1 to K[0,0] on top of the chain's 1, so K =
            // [[2,-1,0],[-1,2,-1],[0,-1,1]]; without it K is singular. With unit loads x = 3, 5,
            // 6.
            ls.K.Sum(0, 0, 1);
            for (int e = 0; e < 2; e++)
            {
                ls.K.Sum(e, e, 1); ls.K.Sum(e, e + 1, -1);
                ls.K.Sum(e + 1, e, -1); ls.K.Sum(e + 1, e + 1, 1);
            }
            for (int i = 0; i < ls.N; i++)
                ls.SetB(i, 1);
            // Any nonzero result stops before Solve.
            if (ls.numericFactorization() != 0)
            {
                Console.WriteLine("K is singular");
                return;
            }
            ls.Solve();
            for (int i = 0; i < ls.N; i++)
                Console.WriteLine("x[" + i + "] = " + ls.GetX(i));
        }
    }
}
