using MatrixManager;
using ModelLibrary;
using Objects.Analyses;

namespace SolverRuntime.Integrator
{
    /// <summary>Load control: the unbalance is the applied load at the trial load factor minus the resisting forces.</summary>
    class StaticIntegrator : IncrementalIntegrator
    {
        private StaticIntegrator(Analysis an, int Combination) : base(an, Combination)
        {
        }

        internal static StaticIntegrator NewStaticIntegrator(Analysis an, int Combination)
        {
            return new StaticIntegrator(an, Combination);
        }

        internal override void formUnbalance(Program p, Collections collections, Analysis an)
        {
            Vector f = AppliedLoad(p);
            Vector r = new Vector(p.LS.N);
            p.Structure.Assemble(p.U, r, null);
            for (int i = 0; i < p.LS.N; i++)
                p.LS.b[i] = f[i] - r[i];
        }
    }
}
