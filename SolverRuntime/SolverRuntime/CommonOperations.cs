/*
 * Keeps the element states, the spring histories and the stored results in step with the solver's
 * displacement vector. An analysis calls SetInitial first, so step 0 holds a zeroed, elastic
 * model. After each converged step the callers copy the displacements into LS.x and call
 * UpdateUElem, then AddStateNonLinearAnalysis, so the stored generalized displacements match that
 * step. Every record written is tagged with the analysis key, combination and step through Set.
 * AddStateModalAnalysis reuses the same writer, with the mode number in place of the step.
 */
using System;
using System.Linq;
using DBManagement;
using MatrixManager;
using Microsoft.Xna.Framework;
using ModelLibrary;
using Objects;
using Objects.ComputationalElements;
using Objects.NodeStates;
using Objects.ElementStates;
using Objects.Section;
using SolverRuntime.Solving;
using UtilityLibrary.Tipi;

namespace SolverRuntime
{
    /// <summary>
    /// State of the model during and after an analysis: resets it, sets the element states
    /// from the displacements, and stores the states of a step (analysis, combination, step) in
    /// the results database.
    /// </summary>
    public static class CommonOperations
    {
        /// <summary>Zero displacements, velocities, system vectors, element states and the springs of the trusses and interfaces (elastic).</summary>
        internal static void SetInitial(Collections collections, LinearSystem LS, Vector U, Vector V)
        {
            // Clears both vectors of the linear system as well as U and V, so nothing of a
            // previous analysis or combination carries over into step 0.
            LS.x.Zero();
            LS.b.Zero();
            U.Zero();
            V.Zero();
            foreach (ComputationalElement el in ModelManager.ComputationalElements(collections))
                if (el.Status != null)
                {
                    // Only the contents are cleared; the arrays keep their length, which
                    // UpdateUElem uses to bound how many entries it fills.
                    Array.Clear(el.Status.U, 0, el.Status.U.Length);
                    Array.Clear(el.Status.F, 0, el.Status.F.Length);
                }
            // A truss has its single spring, and an interface has the springs of GetTrasv, GetSlid
            // and GetSlidOutPlan. Each is reset to zero force and displacement and to the elastic
            // phase, so its history starts again.
            foreach (ComputationalElement el in collections.Truss.Collection.Values.Cast<ComputationalElement>().Concat(collections.Interfaces.Collection.Values))
                foreach (Spring spring in el is Truss truss ? new[] { truss.Spring } : el.GetTrasv().Concat(el.GetSlid()).Concat(el.GetSlidOutPlan()))
                {
                    spring.F = spring.U = 0;
                    spring.Phase = PhaseEnum.ELASTIC;
                }
        }

        /// <summary>Element states (generalized displacements) from the displacements in LS.x.</summary>
        internal static void UpdateUElem(Collections collections, LinearSystem LS)
        {
            foreach (ComputationalElement el in ModelManager.ComputationalElements(collections))
            {
                if (el.Status == null)
                    continue;
                // Each generalized displacement a is a weighted sum of global DOFs. map[a] holds N
                // pairs of a 1-based DOF number (hence the -1) and a weight. For example, weights
                // 0.5 and 0.5 on DOFs 3 and 7 give u = 0.5·x[2] + 0.5·x[6].
                AfferenceMatrix[] map = ModelManager.DisplacementMap(collections, el);
                // Only as many entries as both the map and the state array hold are written; any
                // further state entries keep their previous value.
                for (int a = 0; a < Math.Min(map.Length, el.Status.U.Length); a++)
                {
                    double u = 0;
                    for (int i = 0; i < map[a].N; i++)
                        u += map[a].Read_Alfa(i) * LS.x[map[a].Read_Gdl(i) - 1];
                    el.Status.U[a] = u;
                }
            }
        }

        /// <summary>Stores mode (0 = the undeformed state) of a modal analysis with its modal values.</summary>
        internal static void AddStateModalAnalysis(LinearSystem LS, Collections collections, int analysisKey, int combination, int mode, ModalValues modalValues)
        {
            // With a null modalValues, only the element states of the mode are stored.
            if (modalValues != null)
            {
                modalValues.Set(analysisKey, combination, mode);
                modalValues.Mode = mode;
                DatabaseManager.database.Insert(DatabaseBase.Tables.ModalValues, modalValues);
            }
            AddStateNonLinearAnalysis(collections, analysisKey, combination, mode);
        }

        /// <summary>
        /// Stores the current states of the elements as step step: the nodes' displacements and
        /// reactions, the other elements' generalized displacements and forces, the springs of
        /// the trusses and interfaces (the i-th of each kind, as dbOutputManager reads them) and
        /// the frame sections (internal forces, the elastic section's deformations, the
        /// displacement of the axis).
        /// </summary>
        public static void AddStateNonLinearAnalysis(Collections collections, int analysisKey, int combination, int step)
        {
            foreach (ComputationalElement el in ModelManager.ComputationalElements(collections))
            {
                if (el.Status == null)
                    continue;
                if (el is NodeC node)
                {
                    // The arrays are cloned because UpdateUElem later overwrites Status.U in
                    // place, which would otherwise change records already queued.
                    var result = new NodeState { NodeKey = node.Key, U = (double[])node.Status.U.Clone() };
                    for (int j = 0; j < 6; j++)
                        result.Reactions[j] = node.Restrained[j] ? node.Status.F[j] : 0.0;
                    result.Set(analysisKey, combination, step);
                    DatabaseManager.database.Insert(DatabaseBase.Tables.NodeStates, result);
                    continue;
                }
                // A new instance of the status' own runtime type keeps the element-specific state
                // class in the stored record.
                var state = (ElementState)Activator.CreateInstance(el.Status.GetType());
                state.ElementKey = el.Key;
                state.U = (double[])el.Status.U.Clone();
                state.F = (double[])el.Status.F.Clone();
                state.Set(analysisKey, combination, step);
                DatabaseManager.database.Insert(DatabaseBase.Tables.ElementStates, state);
            }
            foreach (ComputationalElement el in collections.Truss.Collection.Values.Cast<ComputationalElement>().Concat(collections.Interfaces.Collection.Values))
                foreach (var (purpose, springs) in el is Truss truss ? new[] { (SpringPurposeEnum.Truss, new[] { truss.Spring }) }
                    : new[] { (SpringPurposeEnum.AxialForceStress, el.GetTrasv()), (SpringPurposeEnum.SlidStress, el.GetSlid()), (SpringPurposeEnum.SlidOutOfPlanStress, el.GetSlidOutPlan()) })
                    for (int i = 0; i < springs.Length; i++)
                    {
                        // A spring that is not hysteretic stores F0 = 0 and a two-entry zero Fy.
                        var h = springs[i] as SpringHysteretic;
                        var record = new SpringStateDBclass { ElementKey = el.Key, ElementType = el.TypeElem, SpringPurpose = purpose, SpringIndex = i, F = springs[i].F, U = springs[i].U,
                            Phase = springs[i].Phase, F0 = h?.F0 ?? 0, Fy = h?.Fy ?? new double[2] };
                        record.Set(analysisKey, combination, step);
                        DatabaseManager.database.Insert(DatabaseBase.Tables.ElementStates, record);
                    }
            foreach (FrameSection section in collections.FrameSections.Collection.Values)
            {
                // Sections whose parent frame is not found, or whose frame properties cannot be
                // obtained, store nothing for this step.
                if (!(collections.Frames.Get(section.ParentKey) is Frame frame) || !Structure.FrameProperties(collections, frame, out double E, out double G, out double A, out double Iy, out double Iz, out double J))
                    continue;
                var record = new FrameSectionState { ParentKey = section.Key, Forces = frame.SectionForces(section.Abscissa) };
                double[] stiffness = { E * A, E * Iy, E * Iz, G * J };
                // Forces[i] is divided by the i-th of EA, EIy, EIz and GJ. For example, an axial
                // force of 100 with EA = 2e5 gives a deformation of 5e-4.
                for (int i = 0; i < stiffness.Length; i++)
                    record.Deformations[i] = record.Forces[i] / stiffness[i];
                Vector3 u = frame.SectionDisplacement(section.Abscissa);
                // Only the translations of the axis are stored; the three rotation slots stay
                // zero.
                record.DisplacementsSx = new double[] { u.X, u.Y, u.Z, 0, 0, 0 };
                record.Set(analysisKey, combination, step);
                DatabaseManager.database.Insert(DatabaseBase.Tables.ElementStates, record);
            }
        }
    }
}
