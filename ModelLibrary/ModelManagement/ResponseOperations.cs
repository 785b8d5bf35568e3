using System;
using System.Collections.Generic;
using System.Linq;
using DBManagement;
using Microsoft.Xna.Framework;
using ModelLibrary;
using ModelManagement.ComputationalElementsOperations;
using Objects;
using Objects.Analyses;
using Objects.ComputationalElements;
using Objects.ElementStates;
using Objects.NodeStates;
using Objects.Object;
using UtilityLibrary.Tipi;

namespace ModelManagement
{
    /// <summary>
    /// Response curves read from the results database: a value per stored step of an analysis
    /// state.
    /// </summary>
    public static class ResponseOperations
    {
        /// <summary>
        /// Values of a response at the steps 0 to state.Step of the state, from the results
        /// database in the results folder dbResults (the open one when it is that): the step or time; the load
        /// factor (base shear along dir over the reference force); the displacement along dir of
        /// the model point (of the control point when point is null); the force or the reaction
        /// along dir of the group's elements of kind type (all kinds for All or NotDefined), with
        /// G their centroid. Null, with errorMessage, when the group has no such element or the
        /// response is not in the database.
        /// </summary>
        public static double[] GetValues(Collections collections, Analysis analysis, AnalysisState state, DirectionEnum dir, string dbResults, GroupObjects group,
            WindowResponseTypeEnum response, ElementTypeEnum type, ModelPoint point, out Vector3? G, out string errorMessage)
        {
            G = null;
            errorMessage = "";
            dbResults = System.IO.Path.Combine(dbResults, "Results.db");
            DatabaseBase db = DatabaseManager.database != null && DatabaseManager.database.Path == dbResults ? DatabaseManager.database : Open(dbResults);
            Vector3 d = Direction(dir);
            int steps = state.Step + 1;
            var values = new double[steps];
            switch (response)
            {
                case WindowResponseTypeEnum.Step:
                case WindowResponseTypeEnum.Time:
                    for (int s = 0; s < steps; s++)
                        values[s] = s * (response == WindowResponseTypeEnum.Time ? analysis.AnalysisStepSize : 1);
                    return values;
                case WindowResponseTypeEnum.LoadFactor:
                case WindowResponseTypeEnum.Displacement:
                case WindowResponseTypeEnum.Spostamento:
                    int key = point?.Key ?? -1;
                    var curve = db.Select<PushOverValues>(DatabaseBase.Tables.PushOverValues, analysis.Key, state.Combination).Where(p => p.ModelPointKey == key).ToList();
                    if (curve.Count == 0)
                        break;
                    foreach (PushOverValues p in curve.Where(p => p.Step < steps))
                        values[p.Step] = response == WindowResponseTypeEnum.LoadFactor
                            ? (state.Fo != 0 ? Vector3.Dot(new Vector3((float)p.Fx, (float)p.Fy, (float)p.Fz), d) / state.Fo : 0)
                            : Vector3.Dot(new Vector3((float)p.Ux, (float)p.Uy, (float)p.Uz), d);
                    return values;
                case WindowResponseTypeEnum.Force:
                case WindowResponseTypeEnum.Reazione:
                    List<ComputationalElement> elements = GroupObjectOperations.GetElements(collections, group).OfType<ComputationalElement>()
                        .Where(e => type == ElementTypeEnum.All || type == ElementTypeEnum.NotDefined || e.TypeElem == type)
                        .Where(e => response == WindowResponseTypeEnum.Force || e is NodeC).ToList();
                    if (elements.Count == 0)
                    {
                        errorMessage = "there aren't " + type + " elements in " + group?.Name + " group";
                        return null;
                    }
                    G = UtilityLibrary.Matematics.Operations.ComputeG(elements.SelectMany(e => e.NodeKeys).Select(k => collections.Nodes.Get(k)).Where(n => n != null).Select(n => n.Point).ToArray());
                    var keys = new HashSet<int>(elements.Where(e => !(e is NodeC)).Select(e => e.Key));
                    var nodes = new HashSet<int>(elements.OfType<NodeC>().Select(e => e.Key));
                    foreach (ElementState s in db.Select<ElementState>(DatabaseBase.Tables.ElementStates, analysis.Key, state.Combination).Where(s => s.Step < steps && keys.Contains(s.ElementKey) && s.F.Length >= 3))
                        values[s.Step] += s.F[0] * d.X + s.F[1] * d.Y + s.F[2] * d.Z;
                    foreach (NodeState s in db.Select<NodeState>(DatabaseBase.Tables.NodeStates, analysis.Key, state.Combination).Where(s => s.Step < steps && nodes.Contains(s.NodeKey)))
                        values[s.Step] += s.Reactions[0] * d.X + s.Reactions[1] * d.Y + s.Reactions[2] * d.Z;
                    return values;
            }
            errorMessage = response + " of " + analysis.Name + " is not in the results";
            return null;
        }

        static DatabaseBase Open(string path)
        {
            var db = new DatabaseBase(path);
            db.Open();
            return db;
        }

        /// <summary>
        /// Unit vector of an axis; the diagonal of the axes for the planes and All.
        /// </summary>
        static Vector3 Direction(DirectionEnum dir)
        {
            Vector3 v;
            switch (dir)
            {
                case DirectionEnum.X: return Vector3.UnitX;
                case DirectionEnum.Y: return Vector3.UnitY;
                case DirectionEnum.Z: return Vector3.UnitZ;
                case DirectionEnum.XY: v = new Vector3(1, 1, 0); break;
                case DirectionEnum.XZ: v = new Vector3(1, 0, 1); break;
                case DirectionEnum.YZ: v = new Vector3(0, 1, 1); break;
                default: v = Vector3.One; break;
            }
            return Vector3.Normalize(v);
        }
    }
}
