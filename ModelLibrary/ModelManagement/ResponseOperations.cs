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
        /// database of the results folder dbResults (the open one when it is that): the step or
        /// time; the load factor (base shear along dir over the reference force); the
        /// displacement along dir of the model point (of the control point when point is null);
        /// the force, its moment about G or the reaction along dir of the group's elements of
        /// kind type (all kinds for All or NotDefined), with G their centroid (an element's forces
        /// act at its first node, as a frame's end forces; an interface's are its springs').
        /// Null, with errorMessage, when the group has no such element or the response is not in
        /// the database.
        /// </summary>
        public static double[] GetValues(Collections collections, Analysis analysis, AnalysisState state, DirectionEnum dir, string dbResults, GroupObjects group,
            WindowResponseTypeEnum response, ElementTypeEnum type, ModelPoint point, out Vector3? G, out string errorMessage)
        {
            G = null;
            errorMessage = "";
            string file = System.IO.Path.Combine(dbResults, "Results.db");
            DatabaseBase db = DatabaseManager.database != null && DatabaseManager.database.Path == file ? DatabaseManager.database : Open(file);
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
                case WindowResponseTypeEnum.Moment:
                case WindowResponseTypeEnum.Reazione:
                    List<ComputationalElement> elements = GroupObjectOperations.GetElements(collections, group).OfType<ComputationalElement>()
                        .Where(e => type == ElementTypeEnum.All || type == ElementTypeEnum.NotDefined || e.TypeElem == type)
                        .Where(e => response != WindowResponseTypeEnum.Reazione || e is NodeC).ToList();
                    if (elements.Count == 0)
                    {
                        errorMessage = "there aren't " + type + " elements in " + group?.Name + " group";
                        return null;
                    }
                    G = UtilityLibrary.Matematics.Operations.ComputeG(elements.SelectMany(e => e.NodeKeys).Select(k => collections.Nodes.Get(k)).Where(n => n != null).Select(n => n.Point).ToArray());
                    bool moment = response == WindowResponseTypeEnum.Moment;
                    Vector3 g0 = G.Value;
                    Func<IEnumerable<ComputationalElement>, Dictionary<int, Vector3>> arms = list => list.GroupBy(e => e.Key).ToDictionary(k => k.Key, k => collections.Nodes.Get(k.First().NodeKeys[0]).Point - g0);
                    Dictionary<int, Vector3> keys = arms(elements.Where(e => !(e is NodeC) && !(e is Interface))), nodes = arms(elements.OfType<NodeC>()), joints = arms(elements.OfType<Interface>());
                    foreach (ElementState s in db.Select<ElementState>(DatabaseBase.Tables.ElementStates, analysis.Key, state.Combination).Where(s => s.Step < steps && keys.ContainsKey(s.ElementKey) && s.F.Length >= (moment ? 6 : 3)))
                        values[s.Step] += Along(s.F, keys[s.ElementKey], d, moment);
                    foreach (NodeState s in db.Select<NodeState>(DatabaseBase.Tables.NodeStates, analysis.Key, state.Combination).Where(s => s.Step < steps && nodes.ContainsKey(s.NodeKey)))
                        values[s.Step] += Along(s.Reactions, nodes[s.NodeKey], d, moment);
                    foreach (SpringStateDBclass s in db.Select<SpringStateDBclass>(DatabaseBase.Tables.ElementStates, analysis.Key, state.Combination).Where(s => s.Step < steps && s.ElementType == ElementTypeEnum.Interface && joints.ContainsKey(s.ElementKey)))
                        values[s.Step] += Along(SpringForce(collections, collections.Interfaces.Get(s.ElementKey), s), joints[s.ElementKey], d, moment);
                    return values;
            }
            errorMessage = response + " of " + analysis.Name + " is not in the results";
            return null;
        }

        /// <summary>
        /// Component along d of the force f[0..2] or, with moment, of the moment f[3..5] plus
        /// that of the force at r (from the centre).
        /// </summary>
        static double Along(double[] f, Vector3 r, Vector3 d, bool moment)
        {
            if (!moment)
                return f[0] * d.X + f[1] * d.Y + f[2] * d.Z;
            return (f[3] + r.Y * f[2] - r.Z * f[1]) * d.X + (f[4] + r.Z * f[0] - r.X * f[2]) * d.Y + (f[5] + r.X * f[1] - r.Y * f[0]) * d.Z;
        }

        /// <summary>
        /// Force of the spring of record s on the side of the first parent element of interface i
        /// (minus the spring's force along its direction, as a frame's end force at its first node)
        /// and its moment about the interface's first node, with the spring where the solver's
        /// interface law puts it: a row's springs at the centres of equal parts of the edge, the
        /// normal ones across the edge towards the second parent a quarter of the thickness above
        /// (Trasv_1) or below (Trasv_2) the mid-surface, the sliding ones along the edge (Slid) and
        /// along the first parent's normal (SlidOutPlan); a solid's face as the solver takes it
        /// (InterfaceLaw: the edge across its middle, its width the thickness).
        /// </summary>
        static double[] SpringForce(Collections c, Interface i, SpringStateDBclass s)
        {
            var parents = new[] { c.TryGetElement(i.ParentElementKey1, i.ParentTypeElement1), c.TryGetElement(i.ParentElementKey2, i.ParentTypeElement2) }.Cast<ComputationalElement>().ToArray();
            foreach (ComputationalElement p in parents)
                p.SetGeometry(p.NodeKeys.Select(k => c.Nodes.Get(k)).ToList(), false);
            Vector3[] q = i.NodeKeys.Select(k => c.Nodes.Get(k).Point).ToArray();
            bool face = q.Length == 4;
            Vector3 p1 = face ? (q[0] + q[3]) / 2 : q[0], edge = (face ? (q[1] + q[2]) / 2 : q[1]) - p1, along = Vector3.Normalize(edge), g = parents[1].G - parents[0].G;
            Vector3 w = face ? (q[2] + q[3] - q[0] - q[1]) / 2 : Vector3.Zero;
            w -= along * Vector3.Dot(w, along);
            Vector3 n = face ? Vector3.Normalize(w) : parents[0].ReferenceSystem.e3;
            if (parents.Any(p => p is Solid))
                g -= n * Vector3.Dot(g, n);
            double t = face ? w.Length() : parents.Where(p => p.Thickness.Length > 0).Average(p => i.NodeKeys.Select(k => Array.IndexOf(p.NodeKeys, k)).Where(j => j >= 0 && j < p.Thickness.Length).Average(j => p.Thickness[j]));
            List<Spring> row = s.SpringPurpose == SpringPurposeEnum.SlidStress ? i.Slid : s.SpringPurpose == SpringPurposeEnum.SlidOutOfPlanStress ? i.SlidOutPlan : s.SpringIndex < i.Trasv_1.Count ? i.Trasv_1 : i.Trasv_2;
            int index = row == i.Trasv_2 ? s.SpringIndex - i.Trasv_1.Count : s.SpringIndex;
            Vector3 dir = row == i.Slid ? along : row == i.SlidOutPlan ? n : Vector3.Normalize(g - along * Vector3.Dot(g, along));
            Vector3 r = p1 - q[0] + edge * ((index + 0.5f) / row.Count) + n * (float)(row == i.Trasv_1 ? t / 4 : row == i.Trasv_2 ? -t / 4 : 0);
            Vector3 f = dir * (float)-s.F, m = Vector3.Cross(r, f);
            return new double[] { f.X, f.Y, f.Z, m.X, m.Y, m.Z };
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
