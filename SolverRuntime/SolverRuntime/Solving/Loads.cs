using System;
using System.Collections.Generic;
using System.Linq;
using CommonIDEControls.CustomStandard;
using DBManagement;
using MatrixManager;
using Microsoft.Xna.Framework;
using ModelLibrary;
using Objects;
using Objects.Analyses;
using Objects.ComputationalElements;
using Objects.ElementStates;
using Objects.NodeStates;
using Objects.Loads;
using UtilityLibrary.Matematics;
using UtilityLibrary;
using UtilityLibrary.Tipi;

namespace SolverRuntime.Solving
{
    /// <summary>Load vectors on the global DOFs, and displacements of points of the model.</summary>
    internal static class Loads
    {
        /// <summary>Load condition 1: the self weight of the computational elements.</summary>
        internal const int SelfWeightCondition = 1;

        /// <summary>
        /// Loads of sub-combination comb of the analysis' load combination: every load condition
        /// times its coefficient; the self-weight condition gives the weights P of the elements
        /// downwards, spread on their DOFs like their masses, and every condition the loads of the
        /// templates assigned to elements (ElementLoads), those of the traffic conditions at the
        /// load position of the sub-combination's schema. Loads that reach no element are logged.
        /// </summary>
        internal static Vector Combination(Program p, Collections c, int n, Analysis an, int comb)
        {
            Vector f = new Vector(n);
            LoadCombination combination;
            if (!c.LoadCombinations.TryGetValue(an.LoadCombinationKey, out combination))
                return f;
            var leftOut = new List<string>();
            Vector3 shift = ElementLoads.TrafficShift(c, combination, comb);
            foreach (LoadCondition condition in c.LoadConditions.Values)
            {
                double coefficient = combination.GetCoefficient(comb, condition.Name);
                if (coefficient != 0)
                    Condition(c, f, condition, coefficient, leftOut, shift);
            }
            foreach (string s in leftOut)
                p.LogAnalysisEvent_RaiseEvent(s);
            return f;
        }

        /// <summary>Adds to f the loads of a load condition times coefficient (traffic loads moved by shift).</summary>
        private static void Condition(Collections c, Vector f, LoadCondition condition, double coefficient, List<string> leftOut, Vector3 shift)
        {
            if (condition.Id == SelfWeightCondition)
                foreach (ComputationalElement el in ModelManager.MassElements(c))
                    Spread(f, el.Aff[2], -coefficient * el.P[2]);
            foreach (ElementLoads.PointForce pf in ElementLoads.Forces(c, condition, coefficient, leftOut, shift))
            {
                double[] b;
                AfferenceMatrix[] map = ElementLoads.Rows(c, pf, out b);
                for (int a = 0; a < map.Length; a++)
                    Spread(f, map[a], b[a]);
            }
        }

        /// <summary>
        /// Load of a dynamic load of a time history for a unit value of its function: its load
        /// condition's loads times its scale factor or, without a condition, the ground
        /// acceleration along the analysis' direction, -M e times the scale factor (M must hold
        /// the mass matrix).
        /// </summary>
        internal static Vector Dynamic(Program p, Collections c, Analysis an, DynamicLoad load)
        {
            LoadCondition condition = c.LoadConditions.Values.FirstOrDefault(o => o.Id == load.LoadConditionKey);
            if (condition == null)
            {
                Vector M_ex, M_ey, M_ez, ex, ey, ez, masses;
                Pseudovectors.ComputePseudovector(p, c, p.LS.N, out M_ex, out M_ey, out M_ez, out ex, out ey, out ez, out masses);
                Vector me = M_ex * an.DirX + M_ey * an.DirY;
                return (me + M_ez * an.DirZ) * -load.ScaleFactor;
            }
            Vector f = new Vector(p.LS.N);
            var leftOut = new List<string>();
            Condition(c, f, condition, load.ScaleFactor, leftOut, Vector3.Zero);
            foreach (string s in leftOut)
                p.LogAnalysisEvent_RaiseEvent(s);
            return f;
        }

        /// <summary>First value of a load function at time t: linear between its samples, 0 outside them.</summary>
        internal static double Value(LoadDynamicFunction function, double t)
        {
            List<LoadDynamicFunctionItem> v = function.Values;
            for (int i = 1; i < v.Count; i++)
                if (t >= v[i - 1].Time && t <= v[i].Time)
                    return v[i].Time == v[i - 1].Time ? v[i].Value1 : v[i - 1].Value1 + (v[i].Value1 - v[i - 1].Value1) * (t - v[i - 1].Time) / (v[i].Time - v[i - 1].Time);
            return 0;
        }

        /// <summary>
        /// Lumped masses (diagonal) of the template loads of sub-combination comb, the analysis'
        /// mass source: each load of a condition times its coefficient weighs |F|, taken as mass
        /// |F| / g along X, Y, Z in the shares MassInDirX, Y, Z of its condition.
        /// </summary>
        internal static Vector Masses(Collections c, int n, Analysis an, int comb)
        {
            Vector m = new Vector(n);
            LoadCombination combination;
            if (!c.LoadCombinations.TryGetValue(an.LoadCombinationKey, out combination))
                return m;
            Vector3 shift = ElementLoads.TrafficShift(c, combination, comb);
            foreach (LoadCondition condition in c.LoadConditions.Values)
            {
                double coefficient = combination.GetCoefficient(comb, condition.Name);
                if (coefficient == 0)
                    continue;
                foreach (ElementLoads.PointForce pf in ElementLoads.Forces(c, condition, coefficient, new List<string>(), shift))
                {
                    double w = pf.F.Length() / Operations.g;
                    double[] diag;
                    AfferenceMatrix[] map = ElementLoads.MassRows(c, pf, new[] { condition.MassInDirX * w, condition.MassInDirY * w, condition.MassInDirZ * w }, out diag);
                    for (int a = 0; a < map.Length; a++)
                        for (int i = 0; i < map[a].N; i++)
                            m[map[a].Read_Gdl(i) - 1] += Math.Abs(map[a].Read_Alfa(i) * diag[a]);
                }
            }
            return m;
        }

        /// <summary>
        /// Pushover loads of a seismic analysis along its direction, for a load factor equal to
        /// the base shear over the weight: proportional to the masses or, scaled to the same
        /// resultant, by its distribution: Seismic, the masses times the inverse-triangular
        /// profile; Modal, the masses times the mode of its modal analysis
        /// (PushModal_ModalAnalysisKey) with the largest mass along the direction; Displacement,
        /// the displacements of that mode; Push, the sum of the masses times the modes of
        /// PushModal_Type (the single mode, the first modes up to PushModalMassMin % of the mass
        /// along the direction, or the PushModalSets in use), each times its participation
        /// factor along the direction and the spectral acceleration of its period on
        /// PushModal_Spectrum (the single mode alone). M must hold the mass matrix.
        /// </summary>
        internal static Vector Seismic(Program p, Collections c, Analysis an)
        {
            Vector M_ex, M_ey, M_ez, ex, ey, ez, masses;
            Pseudovectors.ComputePseudovector(p, c, p.LS.N, out M_ex, out M_ey, out M_ez, out ex, out ey, out ez, out masses);
            Vector me = M_ex * an.DirX + M_ey * an.DirY;
            me = (me + M_ez * an.DirZ) * Operations.g;
            Vector e = ex * an.DirX + ey * an.DirY;
            e = e + ez * an.DirZ;
            Vector shape;
            List<ModalValues> modes = DatabaseManager.database.Select<ModalValues>(DatabaseBase.Tables.ModalValues, an.PushModal_ModalAnalysisKey, 1).OrderBy(o => o.Mode).ToList();
            Func<ModalValues, double> mass = o => o.Mx_pcent * an.DirX * an.DirX + o.My_pcent * an.DirY * an.DirY + o.Mz_pcent * an.DirZ * an.DirZ;
            switch (an.TypeLoadDistribution)
            {
                case TypeOfLoadDistribution.Seismic:
                    Vector phi;
                    Pseudovectors.ComputePhiTriangolareInversa(an, p.LS.M, out phi);
                    shape = p.LS.M.MultiplyVector(phi);
                    break;
                case TypeOfLoadDistribution.Modal:
                case TypeOfLoadDistribution.Displacement:
                    shape = Stored(c, p.LS.N, an.PushModal_ModalAnalysisKey, 1, modes.OrderByDescending(mass).Select(o => o.Mode).FirstOrDefault());
                    if (an.TypeLoadDistribution == TypeOfLoadDistribution.Modal)
                        shape = p.LS.M.MultiplyVector(shape);
                    break;
                case TypeOfLoadDistribution.Push:
                    double sum = 0;
                    List<int> used = (an.PushModal_Type == PushModalTypeEnum.PushModalSingleMode ? new[] { an.PushModal_SingleMode }
                        : an.PushModal_Type == PushModalTypeEnum.PushModalMassType ? modes.TakeWhile(o => (sum += mass(o)) - mass(o) < an.PushModalMassMin).Select(o => o.Mode)
                        : an.PushModalSets.Where(o => o.State).Select(o => o.Mode)).ToList();
                    SpectralResponse spectrum;
                    c.SpectralResponses.TryGetValue(an.PushModal_Spectrum, out spectrum);
                    shape = new Vector(p.LS.N);
                    foreach (ModalValues mode in modes.Where(o => used.Contains(o.Mode)))
                    {
                        double factor = an.PushModal_Type == PushModalTypeEnum.PushModalSingleMode ? 1 : (mode.Gammax * an.DirX + mode.Gammay * an.DirY + mode.Gammaz * an.DirZ) * (spectrum == null ? 1 : spectrum.A((float)mode.Tn));
                        shape = shape + p.LS.M.MultiplyVector(Stored(c, p.LS.N, an.PushModal_ModalAnalysisKey, 1, mode.Mode)) * factor;
                    }
                    break;
                default:
                    return me;
            }
            return shape * ((me ^ e) / (shape ^ e));
        }

        /// <summary>
        /// Start of an analysis from the end of its initial analysis (InitialAnalysisKey, in the
        /// same combination or its first): the last stored displacements in p.U, and their
        /// resisting forces kept on as the constant loads. False without an initial analysis.
        /// </summary>
        internal static bool Initial(Program p, Collections c, Analysis an, int comb)
        {
            Analysis initial;
            if (!c.Analyses.TryGetValue(an.InitialAnalysisKey, out initial) || initial.States.Count == 0)
                return false;
            int k = initial.States.ContainsKey(comb) ? comb : initial.States.First().Key;
            p.U.CopyFrom(Stored(c, p.LS.N, initial.Key, k, initial.States[k].Step));
            p.Structure.ConstantLoad = new Vector(p.LS.N);
            p.Structure.Assemble(p.U, p.Structure.ConstantLoad, null);
            return true;
        }

        /// <summary>
        /// Displacements on the DOFs of a stored step of an analysis, each DOF from the state of
        /// the node or rigid element it belongs to.
        /// </summary>
        internal static Vector Stored(Collections c, int n, int analysisKey, int combination, int step)
        {
            List<NodeState> nodes = DatabaseManager.database.Select<NodeState>(DatabaseBase.Tables.NodeStates, analysisKey, combination, step);
            List<ElementState> elements = DatabaseManager.database.Select<ElementState>(DatabaseBase.Tables.ElementStates, analysisKey, combination, step);
            if (step < 1 || nodes.Count + elements.Count == 0)
                throw new InvalidOperationException("Step " + step + " of analysis " + analysisKey + " is not executed");
            Vector u = new Vector(n);
            foreach (ComputationalElement el in ModelManager.RigidElements(c).Concat(c.NodeC.Collection.Values))
            {
                double[] state = el is NodeC ? nodes.FirstOrDefault(o => o.NodeKey == el.Key)?.U : elements.FirstOrDefault(o => o.ElementKey == el.Key && o.GetType() == el.Status?.GetType())?.U;
                for (int j = 0; state != null && j < Math.Min(state.Length, el.Aff.Count); j++)
                    if (el.Aff[j].N == 1 && el.Aff[j].Read_Alfa(0) == 1.0)
                        u[el.Aff[j].Read_Gdl(0) - 1] = state[j];
            }
            return u;
        }

        private static void Spread(Vector f, AfferenceMatrix aff, double force)
        {
            for (int i = 0; i < aff.N; i++)
                f[aff.Read_Gdl(i) - 1] += aff.Read_Alfa(i) * force;
        }

        /// <summary>
        /// Displacement of a model point: that of its node, or of the rigid element it lies on
        /// (translation of G plus rotation times the arm from G).
        /// </summary>
        internal static Vector3 PointDisplacement(Collections c, ModelPoint mp, Vector U)
        {
            ComputationalElement el = c.TryGetElement(mp.ElementKey, mp.ElementType) as ComputationalElement;
            if (mp.ElementType == ElementTypeEnum.Node)
                el = c.NodeC.Get(mp.ElementKey);
            if (el == null)
                return Vector3.Zero;
            double[] u = new double[6];
            for (int j = 0; j < Math.Min(6, el.Aff.Count); j++)
                for (int i = 0; i < el.Aff[j].N; i++)
                    u[j] += el.Aff[j].Read_Alfa(i) * U[el.Aff[j].Read_Gdl(i) - 1];
            Vector3 r = el is NodeC ? Vector3.Zero : mp.Point - el.G;
            return new Vector3((float)(u[0] + u[4] * r.Z - u[5] * r.Y), (float)(u[1] + u[5] * r.X - u[3] * r.Z), (float)(u[2] + u[3] * r.Y - u[4] * r.X));
        }
    }
}
