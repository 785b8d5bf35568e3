using System;
using System.Linq;
using DBManagement;
using MatrixManager;
using ModelLibrary;
using Objects.Analyses;
using Objects.ElementStates;
using UtilityLibrary.Tipi;

namespace SolverRuntime.Integrator
{
    /// <summary>
    /// Newmark's method over time steps of an.AnalysisStepSize with the analysis' γ and β
    /// (average acceleration: γ = 1/2, β = 1/4): the unbalance is the applied load minus the
    /// resisting, inertia (M a) and damping (C v) forces, the tangent is
    /// K + M / (β dt²) + γ C / (β dt); p.V holds the velocities of the trial state. C is
    /// Rayleigh's a0 M + a1 K0 (K0 the initial stiffness) with the damping ratios (%) at the two
    /// frequencies of the analysis, or of two modes of its modal analysis; with a single mode,
    /// a1 K0 alone. With setInitialAccelerations the start is in equilibrium (M a = F - C v - R).
    /// </summary>
    class TransientIntegrator : IncrementalIntegrator
    {
        private double dt;
        private readonly double beta;
        private readonly double gamma;
        private Vector Vcommit;
        private Vector Acommit;
        private Vector A;
        private SparseMatrix C;

        private TransientIntegrator(Analysis an, int Combination) : base(an, Combination)
        {
            dt = an.AnalysisStepSize;
            beta = an.DynamicBeta;
            gamma = an.DynamicGamma;
        }

        internal static TransientIntegrator NewTransientIntegrator(Analysis an, int Combination)
        {
            return new TransientIntegrator(an, Combination);
        }

        internal override void Start(Program p, double lambda)
        {
            base.Start(p, lambda);
            int n = p.LS.N;
            Vcommit = new Vector(p.V);
            Acommit = new Vector(n);
            A = new Vector(n);
            var K0 = new SparseMatrix(n);
            p.Structure.Assemble(new Vector(n), null, K0);
            double a0, a1;
            Rayleigh(an, out a0, out a1);
            C = new SparseMatrix(n);
            Add(C, p.LS.M, a0);
            Add(C, K0, a1);
            if (!an.setInitialAccelerations)
                return;
            Vector r = new Vector(n);
            p.Structure.Assemble(p.U, r, null);
            Vector cv = C.MultiplyVector(p.V);
            Vector f = AppliedLoad(p);
            double[] rhs = Enumerable.Range(0, n).Select(i => f[i] - r[i] - cv[i]).ToArray(), a = new double[n];
            p.LS.M.Solve(rhs, ref a);
            for (int i = 0; i < n; i++)
                Acommit[i] = a[i];
        }

        /// <summary>Opens a step of dt in time (the analysis' step or a part of it).</summary>
        internal override void NewStep(Program p, double dt)
        {
            base.NewStep(p, dt);
            this.dt = dt;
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
                A[i] = dU[i] / (beta * dt * dt) - Vcommit[i] / (beta * dt) - (0.5 / beta - 1) * Acommit[i];
                p.V[i] = Vcommit[i] + dt * ((1 - gamma) * Acommit[i] + gamma * A[i]);
            }
            Vector f = AppliedLoad(p);
            Vector r = new Vector(p.LS.N);
            p.Structure.Assemble(p.U, r, null);
            Vector inertia = p.LS.M.MultiplyVector(A);
            Vector damping = C.MultiplyVector(p.V);
            for (int i = 0; i < p.LS.N; i++)
                p.LS.b[i] = f[i] - r[i] - inertia[i] - damping[i];
        }

        protected override void AddToK(Program p)
        {
            Add(p.LS.K, p.LS.M, 1.0 / (beta * dt * dt));
            Add(p.LS.K, C, gamma / (beta * dt));
        }

        private static void Add(SparseMatrix to, SparseMatrix M, double factor)
        {
            if (factor != 0.0)
                for (int col = 0; col < M.N; col++)
                    for (int k = M.Ap[col]; k < M.Ap[col + 1]; k++)
                        to.Sum(M.Ai[k], col, factor * M.Ax[k]);
        }

        /// <summary>Rayleigh's coefficients of the analysis' classic damping (0 without it).</summary>
        private static void Rayleigh(Analysis an, out double a0, out double a1)
        {
            a0 = a1 = 0;
            if (!an.DampingMatrixClassic)
                return;
            double f1 = an.DampingMode ? Frequency(an, an.Damping_ModalAnalysis_Mode1) : an.FirstFrequency;
            double f2 = an.DampingMode && an.DampingCriterion != DampingCriterionEnum.SingleMode ? Frequency(an, an.Damping_ModalAnalysis_Mode2) : an.SecondFrequency;
            if (f1 <= 0)
                return;
            double w1 = 2 * Math.PI * f1, w2 = 2 * Math.PI * f2, x1 = an.DampingRatio1 / 100.0, x2 = an.DampingRatio2 / 100.0;
            if (an.DampingCriterion == DampingCriterionEnum.SingleMode || w1 == w2)
            {
                a1 = 2 * x1 / w1;
                return;
            }
            a0 = 2 * w1 * w2 * (x1 * w2 - x2 * w1) / (w2 * w2 - w1 * w1);
            a1 = 2 * (x2 * w2 - x1 * w1) / (w2 * w2 - w1 * w1);
        }

        private static double Frequency(Analysis an, int mode)
        {
            ModalValues values = DatabaseManager.database.Select<ModalValues>(DatabaseBase.Tables.ModalValues, an.Damping_ModalAnalysisKey, 1, mode).FirstOrDefault();
            if (values == null)
                throw new InvalidOperationException("Damping: mode " + mode + " of the modal analysis " + an.Damping_ModalAnalysisKey + " is not executed");
            return values.Fn;
        }
    }
}
