/*
 * Builds the equilibrium algorithm for an analysis. A factory picks NewtonRaphson or
 * NewtonLineSearch from the analysis method, then attaches an integrator, static or transient, and
 * a convergence test chosen by the analysis convergence criterion. The three properties only wrap
 * private fields. The solveCurrentStep overrides read theTest and theIntegrator, and
 * NewtonLineSearch also reads theLineSearch, so a factory must fill them before any step is
 * solved. The base solveCurrentStep, setConvergenceTest and getConvergenceTest do no work and
 * return 0 or null.
 */
using Objects.Analyses;
using MatrixManager;
using ModelLibrary;
using SolverRuntime.ConvergenceTest;
using SolverRuntime.Integrator;
using SolverRuntime.LineSearch;
using UtilityLibrary.Tipi;

namespace SolverRuntime.NumericalProcedure
{
    /// <summary>
    /// Base class for equilibrium algorithms; holds the convergence test, integrator and optional
    /// line search.
    /// </summary>
    class EquiSolnAlgo : SolutionAlgorithm
    {
        /// <summary>
        /// Set by the factories only for the Norm, DisplacementNorm or Energy criteria; for any
        /// other criterion it stays null.
        /// </summary>
        private SolverRuntime.ConvergenceTest.ConvergenceTest _theTest;
        /// <summary>
        /// Either a StaticIntegrator or a TransientIntegrator, depending on which factory built the
        /// algorithm.
        /// </summary>
        private IncrementalIntegrator _theIntegrator;
        /// <summary>
        /// Only the NewtonLineSearch branches set this field. NewtonRaphson leaves it null and
        /// never reads it.
        /// </summary>
        private SolverRuntime.LineSearch.LineSearch _theLineSearch;

       

        internal SolverRuntime.ConvergenceTest.ConvergenceTest theTest
        {
            get => this._theTest;
            set { this._theTest = value; }
        }

        internal IncrementalIntegrator theIntegrator
        {
            get => this._theIntegrator;
            set { this._theIntegrator = value; }
        }

        internal SolverRuntime.LineSearch.LineSearch theLineSearch
        {
            get => this._theLineSearch;
            set { this._theLineSearch = value; }
        }

        /// <summary>
        /// Newton-Raphson for the small-displacement load-control methods and the plain Newton-Raphson
        /// ones; line-search Newton for the large-displacement, adaptive and line-search ones.
        /// Uses the static integrator.
        /// </summary>
        internal static EquiSolnAlgo NewEquiSolnAlgo(Analysis an, int Combination)
        {
            EquiSolnAlgo result = null;
            // The same method lists appear in the dynamic factory, so a method added here must
            // also be added there, or static and dynamic analyses will build different algorithms.
            switch (an.Method)
            {
                
                case AnalysisMethodEnum.LoadControlNewton:
                case AnalysisMethodEnum.LoadControlNewtonPushover:
                case AnalysisMethodEnum.LinearElasticLoadControlNewtonRaphson:
                case AnalysisMethodEnum.NonLinearElasticLoadControlNewtonRaphson:
                    // These four methods get full Newton corrections with no line search, so
                    // theLineSearch is not set.
                    result = new NewtonRaphson();
                    break;
                    case AnalysisMethodEnum.LoadControlNewtonLarge:
                case AnalysisMethodEnum.LoadControlNewtonPushoverLarge:
                case AnalysisMethodEnum.LoadControlNewtonArcLenLarge:
                case AnalysisMethodEnum.AdaptiveControlNewtonPushover:
                case AnalysisMethodEnum.AdaptiveControlNewtonArcLen:
                case AnalysisMethodEnum.AdaptiveControlNewton:
                case AnalysisMethodEnum.AdaptiveControlNewtonPushoverTrilinear:
                case AnalysisMethodEnum.Secant:
                case AnalysisMethodEnum.RegulaFalsi:
                case AnalysisMethodEnum.Bisection:
                case AnalysisMethodEnum.InitialInterpolated:
                case AnalysisMethodEnum.LinearElasticLoadControlNewtonRaphsonWithLineSearch:
                case AnalysisMethodEnum.NonLinearElasticLoadControlNewtonRaphsonWithLineSearch:
                case AnalysisMethodEnum.LinearElasticLoadControlModifiedNewtonRaphsonWithLineSearch:
                case AnalysisMethodEnum.NonLinearElasticLoadControlModifiedNewtonRaphsonWithLineSearch:
                case AnalysisMethodEnum.LinearElasticLoadControlPeriodicModifiedNewtonRaphsonWithLineSearch:
                case AnalysisMethodEnum.NonLinearElasticLoadControlPeriodicModifiedNewtonRaphsonWithLineSearch:
                case AnalysisMethodEnum.LinearElasticLoadControlBFGSWithLineSearch:
                case AnalysisMethodEnum.NonLinearElasticLoadControlBFGSWithLineSearch:
                    // Every large-displacement, adaptive, secant, regula falsi, bisection,
                    // interpolated and "WithLineSearch" method ends up here, including the
                    // modified Newton and BFGS variants.
                    result = new NewtonLineSearch();
                    // The kind of line search and its settings come from the analysis through
                    // LineSearch.NewLineSearch. NewtonLineSearch calls newStep and search on this
                    // object every step, so it must not be null here.
                    result.theLineSearch = SolverRuntime.LineSearch.LineSearch.NewLineSearch(an);
                    break;
            }

            // An unlisted method leaves result null, and no integrator or test is then set.
            if (result != null)
                result.theIntegrator = StaticIntegrator.NewStaticIntegrator(an, Combination);
            // Tolerance, iteration cap and maxU for every test come from the same analysis fields,
            // so changing one of them affects whichever criterion is chosen.
            if (result != null)
                switch (an.AdapticConvergenceCriteria)
                {
                    // Norm tests the unbalance (residual) vector, and its constructor takes one
                    // more argument than the displacement-norm test.
                    case ConvegenceCriteriaEnum.Norm:
                        result.theTest = new CTestNormUnbalance(an.ConvergenceTolerance,
                            an.MaxIterations, an.maxU, 2, true);
                        break;
                    // DisplacementNorm tests the size of the displacement increment produced by
                    // each Solve.
                    case ConvegenceCriteriaEnum.DisplacementNorm:
                        result.theTest = new CTestNormDispIncr(an.ConvergenceTolerance,
                            an.MaxIterations, an.maxU, 2);
                        break;
                    // Energy tests the energy increment, and its constructor takes only tolerance,
                    // iteration cap and maxU.
                    case ConvegenceCriteriaEnum.Energy:
                        result.theTest = new CTestEnergyIncr(an.ConvergenceTolerance,
                            an.MaxIterations, an.maxU);
                        break;
                }

            // Null when an.Method is not in either list.
            return result;
        }

        /// <summary>
        /// Same choice as the static factory, but with a transient integrator for dynamic analysis.
        /// </summary>
        internal static EquiSolnAlgo NewEquiSolnAlgoDynamic(Analysis an, int Combination)
        {
            EquiSolnAlgo result = null;
            switch (an.Method)
            {
               
                case AnalysisMethodEnum.LoadControlNewton:
                case AnalysisMethodEnum.LoadControlNewtonPushover:
                case AnalysisMethodEnum.LinearElasticLoadControlNewtonRaphson:
                case AnalysisMethodEnum.NonLinearElasticLoadControlNewtonRaphson:
                    // Dynamic analyses use the same mapping from methods to NewtonRaphson as
                    // static ones. Only the integrator differs.
                    result = new NewtonRaphson();
                    break;
                case AnalysisMethodEnum.AdaptiveControlNewton:
                case AnalysisMethodEnum.AdaptiveControlNewtonArcLen:
                case AnalysisMethodEnum.AdaptiveControlNewtonPushover:
                case AnalysisMethodEnum.LoadControlNewtonLarge:
                case AnalysisMethodEnum.LoadControlNewtonPushoverLarge:
                case AnalysisMethodEnum.LoadControlNewtonArcLenLarge:
                case AnalysisMethodEnum.AdaptiveControlNewtonPushoverTrilinear:
                case AnalysisMethodEnum.Secant:
                case AnalysisMethodEnum.RegulaFalsi:
                case AnalysisMethodEnum.Bisection:
                case AnalysisMethodEnum.InitialInterpolated:
                case AnalysisMethodEnum.LinearElasticLoadControlNewtonRaphsonWithLineSearch:
                case AnalysisMethodEnum.NonLinearElasticLoadControlNewtonRaphsonWithLineSearch:
                case AnalysisMethodEnum.LinearElasticLoadControlModifiedNewtonRaphsonWithLineSearch:
                case AnalysisMethodEnum.NonLinearElasticLoadControlModifiedNewtonRaphsonWithLineSearch:
                case AnalysisMethodEnum.LinearElasticLoadControlPeriodicModifiedNewtonRaphsonWithLineSearch:
                case AnalysisMethodEnum.NonLinearElasticLoadControlPeriodicModifiedNewtonRaphsonWithLineSearch:
                case AnalysisMethodEnum.LinearElasticLoadControlBFGSWithLineSearch:
                case AnalysisMethodEnum.NonLinearElasticLoadControlBFGSWithLineSearch:
                    result = new NewtonLineSearch();
                    result.theLineSearch = SolverRuntime.LineSearch.LineSearch.NewLineSearch(an);
                    break;
            }

            // A TransientIntegrator replaces the static one here. The convergence test that
            // follows is chosen exactly as in the static factory.
            if (result != null)
                result.theIntegrator = TransientIntegrator.NewTransientIntegrator(an, Combination);
            if (result != null)
                switch (an.AdapticConvergenceCriteria)
                {
                    case ConvegenceCriteriaEnum.Norm:
                        result.theTest = new CTestNormUnbalance(an.ConvergenceTolerance,
                            an.MaxIterations, an.maxU, 2, true);
                        break;
                    case ConvegenceCriteriaEnum.DisplacementNorm:
                        result.theTest = new CTestNormDispIncr(an.ConvergenceTolerance,
                            an.MaxIterations, an.maxU, 2);
                        break;
                    case ConvegenceCriteriaEnum.Energy:
                        result.theTest = new CTestEnergyIncr(an.ConvergenceTolerance,
                            an.MaxIterations, an.maxU);
                        break;
                }

            return result;
        }

        /// <summary>
        /// The base version sets the local alfa and returns 0 without solving.
        /// </summary>
        internal virtual int solveCurrentStep(Program p, LinearSystem LS, ref ModelLibrary.Collections Collections,
            Analysis an, int Combination, int step, double alfa)
        {
            // Overrides ignore this body and run their own iteration loop. They return -1 while
            // iterating and other codes once the step has ended.
            alfa = 0.0;
            return 0;
        }

        /// <summary>
        /// The new test is ignored and 0 is returned. The test is replaced only through the theTest
        /// property setter.
        /// </summary>
        internal virtual int setConvergenceTest(SolverRuntime.ConvergenceTest.ConvergenceTest theNewTest)
        {
            return 0;
        }

        /// <summary>
        /// Returns null here rather than the stored test. The active test is reached through the
        /// theTest property.
        /// </summary>
        internal virtual SolverRuntime.ConvergenceTest.ConvergenceTest getConvergenceTest()
        {
            return null;
        }
        
    }
}
