using System;
using DBManagement;
using MatrixManager;
using ModelLibrary;
using Objects;
using Objects.ComputationalElements;
using Objects.NodeStates;
using Objects.ElementStates;

namespace SolverRuntime
{
    /// <summary>
    /// State of the model during and after an analysis: resets it, sets the element states
    /// from the displacements, and stores the states of a step (analysis, combination, step) in
    /// the results database.
    /// </summary>
    public static class CommonOperations
    {
        /// <summary>Zero displacements, velocities, system vectors and element states.</summary>
        internal static void SetInitial(Collections collections, LinearSystem LS, Vector U, Vector V)
        {
            LS.x.Zero();
            LS.b.Zero();
            U.Zero();
            V.Zero();
            foreach (ComputationalElement el in ModelManager.ComputationalElements(collections))
                if (el.Status != null)
                {
                    Array.Clear(el.Status.U, 0, el.Status.U.Length);
                    Array.Clear(el.Status.F, 0, el.Status.F.Length);
                }
        }

        /// <summary>Element states (generalized displacements) from the displacements in LS.x.</summary>
        internal static void UpdateUElem(Collections collections, LinearSystem LS)
        {
            foreach (ComputationalElement el in ModelManager.ComputationalElements(collections))
            {
                if (el.Status == null)
                    continue;
                AfferenceMatrix[] map = ModelManager.DisplacementMap(collections, el);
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
        /// reactions, the other elements' generalized displacements and forces.
        /// </summary>
        public static void AddStateNonLinearAnalysis(Collections collections, int analysisKey, int combination, int step)
        {
            foreach (ComputationalElement el in ModelManager.ComputationalElements(collections))
            {
                if (el.Status == null)
                    continue;
                if (el is NodeC node)
                {
                    var result = new NodeState { NodeKey = node.Key, U = (double[])node.Status.U.Clone() };
                    for (int j = 0; j < 6; j++)
                        result.Reactions[j] = node.Restrained[j] ? node.Status.F[j] : 0.0;
                    result.Set(analysisKey, combination, step);
                    DatabaseManager.database.Insert(DatabaseBase.Tables.NodeStates, result);
                    continue;
                }
                var state = (ElementState)Activator.CreateInstance(el.Status.GetType());
                state.ElementKey = el.Key;
                state.U = (double[])el.Status.U.Clone();
                state.F = (double[])el.Status.F.Clone();
                state.Set(analysisKey, combination, step);
                DatabaseManager.database.Insert(DatabaseBase.Tables.ElementStates, state);
            }
        }
    }
}
