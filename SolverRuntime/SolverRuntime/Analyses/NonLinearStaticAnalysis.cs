using System;
using System.Collections.Generic;
using System.Linq;
using DBManagement;
using MatrixManager;
using Microsoft.Xna.Framework;
using ModelLibrary;
using Objects;
using Objects.Analyses;
using Objects.ComputationalElements;
using SolverRuntime.Integrator;
using SolverRuntime.NumericalProcedure;
using SolverRuntime.Solving;
using SolverRuntime.StrategyPattern;
using UtilityLibrary.Tipi;

namespace SolverRuntime.Analyses
{
    /// <summary>
    /// Nonlinear static analysis under load control, solved step by step by the analysis'
    /// equilibrium algorithm (Newton-Raphson or Newton with line search). A seismic analysis
    /// keeps the loads of its combination constant and pushes with loads along its direction
    /// (load factor = base shear over weight); any other one raises the loads of its
    /// combination. Steps of AnalysisStepSize go on up to the load factor Mult (force control)
    /// or until the control point has moved by TargetDisplacement (displacement control); the
    /// adaptive methods halve a step that fails, the next one starting again from
    /// AnalysisStepSize. Each step is stored with its point of
    /// the pushover curve, from step 0 (after the constant loads of a seismic analysis). An
    /// analysis with an initial analysis starts from its end, whose loads stay on (Loads.Initial).
    /// </summary>
    internal class NonLinearStaticAnalysis : IAnalysisStrategy
    {
        internal const int MaxHalvings = 10;

        public bool Run(Program p, Collections collections, Analysis an, int combination)
        {
            AnalysisState state = an.States[combination];
            int n = p.LS.N;
            CommonOperations.SetInitial(collections, p.LS, p.U, p.V);
            CommonOperations.AddStateNonLinearAnalysis(collections, an.Key, combination, 0);
            p.Structure.LoadMasses = Loads.Masses(collections, n, an, combination);
            ModelManager.ComputeM(p, collections, true);
            Vector loads = Loads.Combination(p, collections, n, an, combination);
            p.Structure.ConstantLoad = an.IsSeismic ? loads : new Vector(n);
            p.Structure.ReferenceLoad = an.IsSeismic ? Loads.Seismic(p, collections, an) : loads;
            bool restart = Loads.Initial(p, collections, an, combination);

            Vector M_ex, M_ey, M_ez, ex, ey, ez, masses;
            Pseudovectors.ComputePseudovector(p, collections, n, out M_ex, out M_ey, out M_ez, out ex, out ey, out ez, out masses);
            double[] resultant = { p.Structure.ReferenceLoad ^ ex, p.Structure.ReferenceLoad ^ ey, p.Structure.ReferenceLoad ^ ez };
            Vector3 dir = an.GetDirection();
            state.Fo = resultant[0] * dir.X + resultant[1] * dir.Y + resultant[2] * dir.Z;
            state.Fmax = 0;
            List<ModelPoint> points = an.ActiveModelPoints.Where(o => o.Value).Select(o => collections.ModelPoints.Get(o.Key)).Where(o => o != null).ToList();
            ModelPoint master = collections.ModelPoints.Get(an.MasterPoint);

            EquiSolnAlgo algo = EquiSolnAlgo.NewEquiSolnAlgo(an, combination);
            IncrementalIntegrator integrator = algo.theIntegrator;
            integrator.Start(p, 0);
            p.NewGraphStaticAnalysisEvent_RaiseEvent(an.Key, combination, an.GetName(collections.LoadCombinations, combination), an.GetDirectionEnum(), an.Method);

            bool adaptive = an.Method.ToString().StartsWith("AdaptiveControl");
            bool forceControl = an.ForceControl || an.TargetDisplacement <= 0;
            double dLambda = an.AnalysisStepSize;
            int halvings = 0, step = 0, flag = 0;
            bool completed = false;
            // Stores the pushover curve's points of step s (each model point's displacement, the
            // base shear); returns the control displacement.
            double StoreCurve(int s, double lambda)
            {
                double control = master != null ? Vector3.Dot(Loads.PointDisplacement(collections, master, p.U), dir) : MaxDisplacement(collections, p.U, dir);
                foreach (ModelPoint mp in points.DefaultIfEmpty(master))
                {
                    Vector3 u = mp == null ? dir * (float)control : Loads.PointDisplacement(collections, mp, p.U);
                    var curve = new PushOverValues { ModelPointKey = mp == null ? -1 : mp.Key, Ux = u.X, Uy = u.Y, Uz = u.Z, Fx = lambda * resultant[0], Fy = lambda * resultant[1], Fz = lambda * resultant[2] };
                    curve.Set(an.Key, combination, s);
                    DatabaseManager.database.Insert(DatabaseBase.Tables.PushOverValues, curve);
                }
                return control;
            }
            // The constant loads of a seismic analysis first, in a step that does not raise the load factor
            // (on an initial analysis' state, they are those that hold it).
            if (an.IsSeismic && !restart)
                flag = Solve(p, collections, algo, integrator, an, combination, 0, 0);
            StoreCurve(0, integrator.Lambda);
            while (flag >= 0 && !p.toStop && !completed && dLambda > 0)
            {
                double lambda0 = integrator.Lambda;
                double increment = forceControl ? Math.Min(dLambda, an.Mult - lambda0) : dLambda;
                flag = Solve(p, collections, algo, integrator, an, combination, step + 1, increment);
                if (flag < 0)
                {
                    if (adaptive && halvings < MaxHalvings && (flag == -2 || flag <= -10))
                    {
                        integrator.Revert(p, lambda0);
                        dLambda /= 2;
                        halvings++;
                        flag = 0;
                    }
                    continue;
                }
                step++;
                dLambda = an.AnalysisStepSize;
                halvings = 0;
                p.LS.SetX(p.U);
                CommonOperations.UpdateUElem(collections, p.LS);
                CommonOperations.AddStateNonLinearAnalysis(collections, an.Key, combination, step);
                double lambda = integrator.Lambda;
                state.Fmax = Math.Max(state.Fmax, lambda * state.Fo);
                double control = StoreCurve(step, lambda);
                double[] val = new[] { lambda }.Concat(points.Count > 0 ? points.Select(o => (double)Vector3.Dot(Loads.PointDisplacement(collections, o, p.U), dir)) : new[] { control }).ToArray();
                p.ValueGraphStaticAnalysisEvent_RaiseEvent(step, lambda, val, an.GetDirectionEnum());
                if (p.ExternalParameters != null)
                    p.ExternalParameters.WriteStep(an.Key, combination, step, lambda, cp => Loads.PointDisplacement(collections, collections.ModelPoints.Get(cp.ModelPointKey) ?? new ModelPoint(), p.U));
                completed = forceControl ? lambda >= an.Mult - 1e-9 * Math.Abs(an.Mult) : Math.Abs(control) >= an.TargetDisplacement;
                p.ProgressAnalysisEvent_RaiseEvent(forceControl ? 100 * lambda / an.Mult : 100 * Math.Abs(control) / an.TargetDisplacement);
            }

            state.Exit = completed ? AnalysisStateExitEnum.Success : Exit(p, flag);
            foreach (string s in state.SetExitDescription(step, completed ? step : step + 1))
                p.LogAnalysisEvent_RaiseEvent(s);
            DatabaseManager.database.FlushAndWait();
            return step > 0;
        }

        /// <summary>One step raising the load factor by dLambda from the tangent at its start; commits it when it converges.</summary>
        private static int Solve(Program p, Collections collections, EquiSolnAlgo algo, IncrementalIntegrator integrator, Analysis an, int combination, int step, double dLambda)
        {
            integrator.NewStep(p, dLambda);
            double alfa = 1.0;
            integrator.UpdateK(p, collections, ref alfa, false);
            int flag = algo.solveCurrentStep(p, p.LS, ref collections, an, combination, step, alfa);
            if (flag >= 0)
                integrator.Commit(p);
            return flag;
        }

        internal static AnalysisStateExitEnum Exit(Program p, int flag)
        {
            if (flag == -2)
                return AnalysisStateExitEnum.MaxIterations;
            if (flag == -3)
                return p.IndexFactK != 0 ? AnalysisStateExitEnum.SingularMatrix : AnalysisStateExitEnum.Divergence;
            if (flag == -4 || p.toStop)
                return p.toStop ? AnalysisStateExitEnum.UserBreak : AnalysisStateExitEnum.NumericalInstability;
            return AnalysisStateExitEnum.ConvergenceFail;
        }

        /// <summary>Displacement along dir of the node that moves most along it (the nodes of the rigid elements move with them).</summary>
        internal static double MaxDisplacement(Collections collections, Vector U, Vector3 dir)
        {
            double max = 0;
            foreach (ComputationalElement el in ModelManager.RigidElements(collections).Concat(collections.NodeC.Collection.Values))
                foreach (Vector3 x in el is NodeC ? new[] { el.G } : el.NodeKeys.Select(k => collections.Nodes.Get(k).Point))
                {
                    var mp = new ModelPoint { ElementKey = el.Key, ElementType = el.TypeElem, Point = x };
                    double d = Vector3.Dot(Loads.PointDisplacement(collections, mp, U), dir);
                    if (Math.Abs(d) > Math.Abs(max))
                        max = d;
                }
            return max;
        }
    }
}
