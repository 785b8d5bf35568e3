using MatrixManager;

namespace SolverRuntime.SparseEigen
{
    /// <summary>Participation of a mode phi of K phi = λ M phi in a rigid translation e.</summary>
    internal static class ModalParticipation
    {
        /// <summary>
        /// gamma = phiᵀ M e / phiᵀ M phi and the effective mass gamma² phiᵀ M phi, from the
        /// product Me = M e.
        /// </summary>
        internal static void Compute(Vector phi, SparseMatrix M, Vector Me, out double gamma, out double mass)
        {
            double modalMass = phi ^ M.MultiplyVector(phi);
            gamma = (phi ^ Me) / modalMass;
            mass = gamma * gamma * modalMass;
        }
    }
}
