using System;

namespace SolverHistra
{
    /// <summary>
    /// The solver's start: WindowsHistra.Solver does the work (licence check, model, analyses).
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            new WindowsHistra.Solver().Main(args);
        }
    }
}
