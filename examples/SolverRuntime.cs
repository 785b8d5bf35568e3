using System;
using MatrixManager;
using SolverRuntime.NumericalProcedure;
using UtilityLibrary.Tipi;

namespace Examples
{
    /// <summary>
    /// Frequencies of the spring-mass chain ground-k-m-k-m-k-m (k = 1000, m = 1, 2, 3) by the
    /// solver's default eigenvalue method (block inverse subspace iteration).
    /// </summary>
    public static class SolverRuntimeExample
    {
        public static void Run(string[] args)
        {
            double[] m = { 1, 2, 3 };
            LinearSystem ls = new LinearSystem(3);
            for (int i = 0; i < 3; i++)
            {
                ls.M.Sum(i, i, m[i]);
                // The diagonal of mass i gets the spring below it; each i > 0 adds the spring
                // between i-1 and i. K = [[2000,-1000,0],[-1000,2000,-1000],[0,-1000,1000]].
                ls.K.Sum(i, i, 1000);
                if (i > 0)
                {
                    ls.K.Sum(i - 1, i - 1, 1000); ls.K.Sum(i - 1, i, -1000); ls.K.Sum(i, i - 1, -1000);
                }
            }
            var input = new EigenvalueSolver.EigenSolverInput { LS = ls, K = ls.K, M = ls.M, NumberOfModes = 3 };
            EigenResult res = new EigenvalueSolver().SolveToLegacyArrays(new SolverRuntime.Program(), input, out AnalysisStateExitEnum state);
            Console.WriteLine("state: " + state);
            for (int i = 0; i < res.EigenValues.R; i++)
                Console.WriteLine(string.Format("mode {0}: lambda = {1:F4}, f = {2:F4} Hz", i + 1, res.EigenValues[i, i], Math.Sqrt(res.EigenValues[i, i]) / (2 * Math.PI)));
        }
    }
}
