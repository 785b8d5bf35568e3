using ModelLibrary;
using Objects.Analyses;
using SolverRuntime.Analyses;
using UtilityLibrary.Tipi;

namespace SolverRuntime.StrategyPattern
{
    /// <summary>One kind of analysis, run on one state (combination) of an analysis; true when it ran.</summary>
    internal interface IAnalysisStrategy
    {
        bool Run(Program p, Collections collections, Analysis an, int combination);
    }
}

namespace SolverRuntime.StrategyPattern.Context
{
    /// <summary>Picks the strategy of an analysis by its type and runs it, its springs without plastic displacement at the start.</summary>
    internal class AnalysisContext
    {
        internal bool Run(Program p, Collections collections, Analysis an, int combination)
        {
            IAnalysisStrategy strategy = Select(an);
            if (strategy == null)
            {
                p.LogAnalysisEvent_RaiseEvent("Analyses of type " + an.AnalysisTypeEnum + " are not run by this solver.");
                // An unsupported type is marked ExecutedNotStarted and reported as not run. The
                // structure is left untouched.
                an.States[combination].State = AnalysisStateEnum.ExecutedNotStarted;
                return false;
            }
            // Reset runs before every strategy, so nothing from an earlier analysis carries into
            // this run.
            p.Structure.Reset();
            return strategy.Run(p, collections, an, combination);
        }

        private static IAnalysisStrategy Select(Analysis an)
        {
            switch (an.AnalysisTypeEnum)
            {
                // Several enum values share one strategy. A type without a case here falls to
                // default and is not run.
                case TypeAnalysisEnum.Modal:
                case TypeAnalysisEnum.MODAL_ANALYSIS:
                    return new ModalStrategy();
                case TypeAnalysisEnum.Static:
                case TypeAnalysisEnum.Gravitational:
                    return new LinearStaticAnalysis();
                case TypeAnalysisEnum.Nonlinear:
                case TypeAnalysisEnum.NonLinearStatic:
                case TypeAnalysisEnum.Pushover:
                // CombinationOf is solved by the nonlinear static strategy.
                case TypeAnalysisEnum.CombinationOf:
                    return new NonLinearStaticAnalysis();
                case TypeAnalysisEnum.Transient:
                case TypeAnalysisEnum.Seismic:
                case TypeAnalysisEnum.TimeHistory:
                    return new TransientAnalysis();
                default:
                    return null;
            }
        }
    }
}
