using System.Collections.Generic;
using MatrixManager;
using ModelLibrary;
using Objects.Analyses;

namespace SolverRuntime.Integrator
{
    /// <summary>
    /// Moves the structure along one step of an analysis. The committed displacements Ucommit
    /// and the trial increment dU of the step give the trial state p.U = Ucommit + dU; the loads
    /// are p.Structure's constant loads plus Lambda times its reference loads.
    /// formUnbalance sets LS.b to the unbalanced forces at the trial state, UpdateK assembles
    /// and factorises the tangent, Update adds the correction LS.x to dU (below 0 = failure,
    /// with the reasons in Error).
    /// </summary>
    abstract class IncrementalIntegrator
    {
        protected readonly Analysis an;
        protected readonly int Combination;
        protected readonly List<string> errors = new List<string>();
        protected Vector Ucommit;
        protected Vector dU;

        /// <summary>Load factor of the trial state.</summary>
        internal double Lambda;

        protected IncrementalIntegrator(Analysis an, int Combination)
        {
            this.an = an;
            this.Combination = Combination;
        }

        internal IEnumerable<string> Error
        {
            get { return errors; }
        }

        /// <summary>Starts from the program's current displacements, at load factor lambda.</summary>
        internal virtual void Start(Program p, double lambda)
        {
            Ucommit = new Vector(p.U);
            dU = new Vector(p.LS.N);
            Lambda = lambda;
        }

        /// <summary>Opens a step that raises the load factor by dLambda.</summary>
        internal virtual void NewStep(Program p, double dLambda)
        {
            Lambda += dLambda;
            dU.Zero();
            errors.Clear();
        }

        /// <summary>Accepts the trial state of the step (and the springs' state at it).</summary>
        internal virtual void Commit(Program p)
        {
            Ucommit.CopyFrom(p.U);
            p.Structure.Commit(p.U);
            dU.Zero();
        }

        /// <summary>Returns to the last committed state and load factor lambda.</summary>
        internal virtual void Revert(Program p, double lambda)
        {
            dU.Zero();
            p.U.CopyFrom(Ucommit);
            Lambda = lambda;
        }

        /// <summary>Applied loads at the trial load factor.</summary>
        protected Vector AppliedLoad(Program p)
        {
            Vector f = p.Structure.ReferenceLoad * Lambda;
            f = f + p.Structure.ConstantLoad;
            p.LoadNorm = System.Math.Sqrt(f ^ f);
            return f;
        }

        internal abstract void formUnbalance(Program p, Collections collections, Analysis an);

        /// <summary>
        /// Assembles the tangent at the trial state (at zero displacements when initial) into
        /// LS.K and factorises it; p.IndexFactK is 0 when the factorisation succeeded.
        /// </summary>
        internal virtual void UpdateK(Program p, Collections collections, ref double alfa, bool initial)
        {
            p.LS.K = new SparseMatrix(p.LS.N);
            p.Structure.Assemble(initial ? new Vector(p.LS.N) : p.U, null, p.LS.K);
            AddToK(p);
            p.IndexFactK = p.LS.numericFactorization();
        }

        /// <summary>Terms the integrator adds to the tangent (inertia of the transient one).</summary>
        protected virtual void AddToK(Program p)
        {
        }

        internal virtual int Update(Collections collections, Program p, Analysis an)
        {
            for (int i = 0; i < p.LS.N; i++)
            {
                double x = p.LS.x[i];
                if (double.IsNaN(x) || double.IsInfinity(x))
                {
                    errors.Add(string.Format("Displacement correction not finite at DOF {0}", i + 1));
                    return -10;
                }
                dU[i] += x;
                p.U[i] = Ucommit[i] + dU[i];
            }
            return 0;
        }
    }
}
