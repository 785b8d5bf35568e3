using DBManagement;
using MatrixManager;
using ModelLibrary;
using Objects.Analyses;
using SolverRuntime.Solving;
using SolverRuntime.StrategyPattern;
using UtilityLibrary.Tipi;

namespace SolverRuntime.Analyses
{
    /// <summary>
    /// Linear static analysis: K U = F with the initial stiffness and the loads of the
    /// combination; the element states of the solution are stored as step 1.
    /// </summary>
    internal class LinearStaticAnalysis : IAnalysisStrategy
    {
        public bool Run(Program p, Collections collections, Analysis an, int combination)
        {
            AnalysisState state = an.States[combination];
            // The initial state is set before anything is stored, so step 0 holds the starting
            // state.
            CommonOperations.SetInitial(collections, p.LS, p.U, p.V);
            // Step 0 is stored before the solve, so it exists even when the matrix is singular.
            CommonOperations.AddStateNonLinearAnalysis(collections, an.Key, combination, 0);
            Vector f = Loads.Combination(p, collections, p.LS.N, an, combination);
            p.LS.K = new SparseMatrix(p.LS.N);
            // The null second argument asks only for the stiffness, assembled at the initial U.
            p.Structure.Assemble(p.U, null, p.LS.K);
            // A nonzero result marks a failed factorization. In that case no solve runs and step 1
            // is never stored.
            p.IndexFactK = p.LS.numericFactorization();
            int found = 0;
            if (p.IndexFactK != 0)
            {
                p.LogAnalysisEvent_RaiseEvent("Stiffness Matrix is singular!");
                state.Exit = AnalysisStateExitEnum.SingularMatrix;
            }
            else
            {
                for (int i = 0; i < p.LS.N; i++)
                    p.LS.b[i] = f[i];
                p.LS.Solve();
                p.U.CopyFrom(p.LS.x);
                // The second assembly passes a fresh vector and no matrix, at the solved U. This
                // updates the element states without rebuilding K.
                p.Structure.Assemble(p.U, new Vector(p.LS.N), null);
                CommonOperations.UpdateUElem(collections, p.LS);
                CommonOperations.AddStateNonLinearAnalysis(collections, an.Key, combination, 1);
                state.Exit = AnalysisStateExitEnum.Success;
                found = 1;
            }
            foreach (string s in state.SetExitDescription(found, 1))
                p.LogAnalysisEvent_RaiseEvent(s);
            // The flush makes the stored states written before the result is returned.
            DatabaseManager.database.FlushAndWait();
            return found > 0;
        }
    }
}
