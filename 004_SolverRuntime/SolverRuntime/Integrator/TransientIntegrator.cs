using MatrixManager;
using ModelLibrary;
using Objects.Analyses;

namespace SolverRuntime.Integrator
{
    /// <summary>
    /// Newmark's average acceleration over time steps of an.AnalysisStepSize: the unbalance is
    /// the applied load minus the resisting and inertia forces (M a), the tangent is
    /// K + 4/dt² M; p.V holds the velocities of the trial state.
    /// </summary>
    class TransientIntegrator : IncrementalIntegrator
    {
        private readonly double dt;
        private Vector Vcommit;
        private Vector Acommit;
        private Vector A;

        private TransientIntegrator(Analysis an, int Combination) : base(an, Combination)
        {
            dt = an.AnalysisStepSize;
        }

        internal static TransientIntegrator NewTransientIntegrator(Analysis an, int Combination)
        {
            return new TransientIntegrator(an, Combination);
        }

        internal override void Start(Program p, double lambda)
        {
            base.Start(p, lambda);
            Vcommit = new Vector(p.V);
            Acommit = new Vector(p.LS.N);
            A = new Vector(p.LS.N);
        }

        internal override void Commit(Program p)
        {
            base.Commit(p);
            Vcommit.CopyFrom(p.V);
            Acommit.CopyFrom(A);
        }

        internal override void Revert(Program p, double lambda)
        {
            base.Revert(p, lambda);
            p.V.CopyFrom(Vcommit);
        }

        internal override void formUnbalance(Program p, Collections collections, Analysis an)
        {
            for (int i = 0; i < p.LS.N; i++)
            {
                A[i] = 4.0 / (dt * dt) * dU[i] - 4.0 / dt * Vcommit[i] - Acommit[i];
                p.V[i] = Vcommit[i] + dt / 2.0 * (Acommit[i] + A[i]);
            }
            Vector f = AppliedLoad(p);
            Vector r = new Vector(p.LS.N);
            p.Structure.Assemble(p.U, r, null);
            Vector inertia = p.LS.M.MultiplyVector(A);
            for (int i = 0; i < p.LS.N; i++)
                p.LS.b[i] = f[i] - r[i] - inertia[i];
        }

        protected override void AddToK(Program p)
        {
            SparseMatrix M = p.LS.M;
            for (int col = 0; col < M.N; col++)
                for (int k = M.Ap[col]; k < M.Ap[col + 1]; k++)
                    p.LS.K.Sum(M.Ai[k], col, 4.0 / (dt * dt) * M.Ax[k]);
        }
    }
}
