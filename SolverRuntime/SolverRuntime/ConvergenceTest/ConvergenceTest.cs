using System;
using MatrixManager;
using ModelLibrary;

namespace SolverRuntime.ConvergenceTest
{
    /// <summary>
    /// Convergence test of the iterations of one step. test returns the iteration count (0 or
    /// more) when converged, -1 to go on, -2 at the iteration limit, -3 when a displacement of
    /// the trial state exceeds maxU (the element on that DOF is left in p.ElemMaxUKey/Type).
    /// </summary>
    abstract class ConvergenceTest
    {
        protected double tol;
        protected int maxIter;
        protected double maxU;
        protected int nType;
        protected double error;

        protected ConvergenceTest(double tol, int maxIter, double maxU, int nType)
        {
            this.tol = tol;
            this.maxIter = maxIter;
            this.maxU = maxU;
            this.nType = nType;
        }

        internal int CurrentIter { get; private set; }

        internal void start()
        {
            CurrentIter = 0;
            error = 0;
        }

        internal double getError()
        {
            return error;
        }

        internal double getToll()
        {
            return tol;
        }

        /// <summary>The error of the current iteration, from the correction LS.x and the residual LS.b.</summary>
        protected abstract double ComputeError(Program p, LinearSystem LS);

        internal int test(Program p, Collections collections, LinearSystem LS)
        {
            CurrentIter++;
            error = ComputeError(p, LS);
            p.SetErrorDOF(LS);
            int dof = MaxDof(p.U);
            if (maxU > 0 && dof >= 0 && Math.Abs(p.U[dof]) > maxU)
            {
                foreach (Objects.ComputationalElement ce in ModelManager.AffElements[dof])
                {
                    p.ElemMaxUKey = ce.Key;
                    p.ElemMaxUType = ce.TypeElem;
                    break;
                }
                return -3;
            }
            if (error <= tol)
                return CurrentIter;
            if (CurrentIter >= maxIter)
                return -2;
            return -1;
        }

        protected double Norm(Vector v)
        {
            double s = 0.0;
            for (int i = 0; i < v.sz; i++)
                s += Math.Pow(Math.Abs(v[i]), nType);
            return Math.Pow(s, 1.0 / nType);
        }

        private static int MaxDof(Vector u)
        {
            int dof = -1;
            for (int i = 0; i < u.sz; i++)
                if (dof < 0 || Math.Abs(u[i]) > Math.Abs(u[dof]))
                    dof = i;
            return dof;
        }
    }

    /// <summary>Norm of the unbalanced forces, relative to the norm of the applied loads when relative is set.</summary>
    class CTestNormUnbalance : ConvergenceTest
    {
        private readonly bool relative;

        internal CTestNormUnbalance(double tol, int maxIter, double maxU, int nType, bool relative)
            : base(tol, maxIter, maxU, nType)
        {
            this.relative = relative;
        }

        protected override double ComputeError(Program p, LinearSystem LS)
        {
            double norm = Norm(LS.b);
            return relative && p.LoadNorm > 0 ? norm / p.LoadNorm : norm;
        }
    }

    /// <summary>Norm of the last displacement correction relative to the norm of the displacements.</summary>
    class CTestNormDispIncr : ConvergenceTest
    {
        internal CTestNormDispIncr(double tol, int maxIter, double maxU, int nType)
            : base(tol, maxIter, maxU, nType)
        {
        }

        protected override double ComputeError(Program p, LinearSystem LS)
        {
            double norm = Norm(LS.x);
            double normU = Norm(p.U);
            return normU > 0 ? norm / normU : norm;
        }
    }

    /// <summary>
    /// Work of the unbalanced forces on the last correction, |x·b|, relative to the work of the
    /// applied loads on the displacements.
    /// </summary>
    class CTestEnergyIncr : ConvergenceTest
    {
        internal CTestEnergyIncr(double tol, int maxIter, double maxU)
            : base(tol, maxIter, maxU, 2)
        {
        }

        protected override double ComputeError(Program p, LinearSystem LS)
        {
            double work = Math.Abs(LS.x ^ LS.b);
            double reference = p.LoadNorm * Norm(p.U);
            return reference > 0 ? work / reference : work;
        }
    }
}
