using System;
using System.Collections.Generic;
using System.Linq;
using DBManagement;
using MatrixManager;
using Microsoft.Xna.Framework;
using ModelLibrary;
using Objects.Analyses;
using Objects.Loads;
using SolverRuntime.Integrator;
using SolverRuntime.NumericalProcedure;
using SolverRuntime.Solving;
using SolverRuntime.StrategyPattern;
using UtilityLibrary.Tipi;

namespace SolverRuntime.Analyses
{
    /// <summary>
    /// Time history (transient and seismic analyses): the dynamic loads of the analysis, each
    /// the load of its condition (or the ground acceleration) times its function of time, on the
    /// masses of its load combination (the mass source), integrated by the TransientIntegrator
    /// in steps of AnalysisStepSize (one that does not converge in halves) and solved by the
    /// analysis' equilibrium algorithm, for the
    /// sum of the functions' durations (the steps the solver window counts). Each step is
    /// stored like those of the static analyses, and the time-history graph gets the
    /// displacement of the master point (or of the point that moves most along the direction)
    /// and the base shear (the resultant of the resisting forces). An analysis with an initial
    /// analysis starts from its end, whose loads stay on (Loads.Initial).
    /// </summary>
    internal class TransientAnalysis : IAnalysisStrategy
    {
        public bool Run(Program p, Collections collections, Analysis an, int combination)
        {
            AnalysisState state = an.States[combination];
            int n = p.LS.N;
            CommonOperations.SetInitial(collections, p.LS, p.U, p.V);
            CommonOperations.AddStateNonLinearAnalysis(collections, an.Key, combination, 0);
            p.Structure.LoadMasses = Loads.Masses(collections, n, an, combination);
            ModelManager.ComputeM(p, collections, true);
            var loads = new List<KeyValuePair<Vector, LoadDynamicFunction>>();
            foreach (DynamicLoad load in an.DynamicLoads.Values)
                if (collections.Templates.TryGetValue(load.LoadFunctionKey, out var function) && function is LoadDynamicFunction f && f.Values.Count > 0)
                    loads.Add(new KeyValuePair<Vector, LoadDynamicFunction>(Loads.Dynamic(p, collections, an, load), f));
            double dt = an.AnalysisStepSize;
            int steps = (int)Math.Round(loads.Sum(o => o.Value.Values.Last().Time) / dt);
            if (steps == 0)
                p.LogAnalysisEvent_RaiseEvent("No dynamic load with a load function of some duration: no step to integrate.");
            p.Structure.ReferenceLoad = new Vector(n);
            Vector initial = Loads.Initial(p, collections, an, combination) ? p.Structure.ConstantLoad : new Vector(n);
            p.Structure.ConstantLoad = initial + Load(loads, n, 0);

            Vector M_ex, M_ey, M_ez, ex, ey, ez, masses;
            Pseudovectors.ComputePseudovector(p, collections, n, out M_ex, out M_ey, out M_ez, out ex, out ey, out ez, out masses);
            Vector3 dir = an.GetDirection();
            ModelPoint master = collections.ModelPoints.Get(an.MasterPoint);
            EquiSolnAlgo algo = EquiSolnAlgo.NewEquiSolnAlgoDynamic(an, combination);
            IncrementalIntegrator integrator = algo.theIntegrator;
            integrator.Start(p, 0);
            p.NewGraphDynamicAnalysisEvent_RaiseEvent(an.Key, combination, an.GetName(collections.LoadCombinations, combination));

            int step = 0, flag = 0;
            while (step < steps && !p.toStop)
            {
                // A step that does not converge is solved again in halves, up to MaxHalvings times.
                double h = dt, end = (step + 1) * dt;
                int halvings = 0;
                while (flag >= 0 && integrator.Lambda < end - 1e-6 * dt)
                {
                    double t0 = integrator.Lambda;
                    p.Structure.ConstantLoad = initial + Load(loads, n, Math.Min(t0 + h, end));
                    integrator.NewStep(p, Math.Min(h, end - t0));
                    double alfa = 1.0;
                    integrator.UpdateK(p, collections, ref alfa, false);
                    flag = algo.solveCurrentStep(p, p.LS, ref collections, an, combination, step + 1, alfa);
                    if (flag == -2 && halvings < NonLinearStaticAnalysis.MaxHalvings)
                    {
                        integrator.Revert(p, t0);
                        h /= 2;
                        halvings++;
                        flag = 0;
                    }
                    else if (flag >= 0)
                        integrator.Commit(p);
                }
                if (flag < 0)
                    break;
                step++;
                p.LS.SetX(p.U);
                CommonOperations.UpdateUElem(collections, p.LS);
                CommonOperations.AddStateNonLinearAnalysis(collections, an.Key, combination, step);
                Vector r = new Vector(n);
                p.Structure.Assemble(p.U, r, null);
                Vector3 u = master != null ? Loads.PointDisplacement(collections, master, p.U) : dir * (float)NonLinearStaticAnalysis.MaxDisplacement(collections, p.U, dir);
                p.ValueGraphDynamicAnalysisEvent_RaiseEvent(step, integrator.Lambda, u.X, u.Y, u.Z, r ^ ex, r ^ ey, r ^ ez);
                p.ProgressAnalysisEvent_RaiseEvent(100.0 * step / steps);
            }

            bool completed = step == steps && steps > 0;
            state.Exit = completed ? AnalysisStateExitEnum.Success : NonLinearStaticAnalysis.Exit(p, flag);
            foreach (string s in state.SetExitDescription(step, steps))
                p.LogAnalysisEvent_RaiseEvent(s);
            DatabaseManager.database.FlushAndWait();
            return step > 0;
        }

        /// <summary>The dynamic loads at time t.</summary>
        private static Vector Load(List<KeyValuePair<Vector, LoadDynamicFunction>> loads, int n, double t)
        {
            Vector f = new Vector(n);
            foreach (var load in loads)
                f = f + load.Key * Loads.Value(load.Value, t);
            return f;
        }
    }
}
