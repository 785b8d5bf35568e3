using MatrixManager;
using ModelLibrary;
using Objects.Analyses;
using SolverRuntime.AnalysisProcedure;
using SolverRuntime.Solving;
using SolverRuntime.StrategyPattern;

namespace SolverRuntime.Analyses
{
    /// <summary>Modal analysis on the initial (elastic) stiffness of the model, through ModalAnalysis.</summary>
    internal class ModalStrategy : IAnalysisStrategy
    {
        public bool Run(Program p, Collections collections, Analysis an, int combination)
        {
            p.LS.K = new SparseMatrix(p.LS.N);
            // Assembly at zero displacements gives the initial stiffness whatever the current
            // state.
            p.Structure.Assemble(new Vector(p.LS.N), null, p.LS.K);
            // The load masses must be set before Execute, because Execute computes the mass
            // matrix.
            p.Structure.LoadMasses = Loads.Masses(collections, p.LS.N, an, combination);
            var modal = new ModalAnalysis();
            modal.LogAnalysisEvent += p.LogAnalysisEvent_RaiseEvent;
            modal.ProgressAnalysisEvent += p.ProgressAnalysisEvent_RaiseEvent;
            modal.Execute(p, p.LS, collections, an, combination);
            // Success is read from the state of the combination, since Execute returns nothing.
            return an.States[combination].IsExecuted();
        }
    }
}
