using ModelLibrary;
using Objects.Analyses;
using SolverRuntime.Integrator;

namespace SolverRuntime.LineSearch
{
    /// <summary>
    /// Search of the step length eta along the Newton correction. tolerance is the ratio
    /// |s(eta)/s(0)| of the directional residuals that ends the search; eta stays in
    /// [minEta, maxEta]; printFlag 0 logs the progress of long searches.
    /// </summary>
    abstract class LineSearch
    {
        internal double tolerance;
        internal double minEta;
        internal double maxEta;
        internal int maxIter;
        internal int printFlag;

        /// <summary>Line search of an analysis, with its parameters; bisection is the one there is.</summary>
        internal static LineSearch NewLineSearch(Analysis an)
        {
            return new BisectionLineSearch
            {
                tolerance = an.LineSearchTolerance,
                maxIter = an.LineSearchMaxIterations,
                minEta = an.LineSearchMinEta,
                maxEta = an.LineSearchMaxEta
            };
        }

        internal abstract int newStep(Program p);

        internal abstract int search(Collections collections, Program p, IncrementalIntegrator theIntegrator, Analysis an, double s0, double s1);
    }
}
