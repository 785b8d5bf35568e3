using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using ModelLibrary;
using Objects;
using Objects.Analyses;
using Objects.ComputationalElements;
using Objects.Section;
using UtilityLibrary.Tipi;

namespace ModelManagement.ComputationalElementsOperations
{
    // Rows of the Excel report: headers, units ([L] length, [F] force, [rad] angle) and values.

    /// <summary>
    /// Computational nodes of the model.
    /// </summary>
    public static class NodeCOperations
    {
        /// <summary>
        /// Puts a computational node on every node of a frame, fibre or truss and removes those
        /// no such element uses; a node tied to a master that is gone becomes independent.
        /// </summary>
        public static void CheckNodeCDefinition(Collections collections)
        {
            var c = collections;
            var used = new HashSet<int>(c.Frames.Collection.Values.Cast<ComputationalElement>().Concat(c.Fibers.Collection.Values).Concat(c.Truss.Collection.Values).SelectMany(e => e.NodeKeys));
            foreach (NodeC n in c.NodeC.Collection.Values.Where(n => !used.Contains(n.Key)).ToList())
                c.NodeC.Remove(n.Key);
            foreach (int k in used.Where(k => !c.NodeC.ContainsKey(k) && c.Nodes.ContainsKey(k)))
                c.NodeC.Insert(new NodeC(c.Nodes.Get(k)));
            foreach (NodeC n in c.NodeC.Collection.Values.Where(n => !n.IsIndipendent && !c.NodeC.ContainsKey(n.MasterKey)))
            {
                n.IsIndipendent = true;
                n.MasterKey = -1;
            }
        }
    }

    /// <summary>
    /// Nodes in the report: displacements.
    /// </summary>
    public static class NodeOperations
    {
        public static string[] GetExcelHeadersDispl() => new[] { "Step", "Node", "Ux", "Uy", "Uz", "Rx", "Ry", "Rz" };
        public static string[] GetExcelHeadersDimensionDispl() => new[] { "", "", "[L]", "[L]", "[L]", "[rad]", "[rad]", "[rad]" };

        /// <summary>
        /// Displacements of a node: those of its computational node, or those of the first rigid
        /// element (quad, vertex, solid) on it at its position.
        /// </summary>
        public static object[] GetExcelValuesDispl(Collections collections, string step, Node node)
        {
            double[] u = collections.NodeC.Get(node.Key)?.Status?.U;
            if (u == null || u.Length < 6)
            {
                ComputationalElement e = collections.Quads.Collection.Values.Cast<ComputationalElement>().Concat(collections.Vertices.Collection.Values)
                    .Concat(collections.Solids.Collection.Values).FirstOrDefault(x => x.NodeKeys.Contains(node.Key) && x.Status?.U?.Length >= 6);
                u = new double[6];
                if (e != null)
                {
                    Vector3 d = RigidDisplacement(e.Status.U, ElementTools.Centroid(collections, e), node.Point);
                    u = new double[] { d.X, d.Y, d.Z, e.Status.U[3], e.Status.U[4], e.Status.U[5] };
                }
            }
            return new object[] { step, node.Key }.Concat(u.Take(6).Cast<object>()).ToArray();
        }

        /// <summary>
        /// Displacement of point p of a rigid body moving by u (translation of g, rotations).
        /// </summary>
        internal static Vector3 RigidDisplacement(double[] u, Vector3 g, Vector3 p)
        {
            var t = new Vector3((float)u[0], (float)u[1], (float)u[2]);
            var r = new Vector3((float)u[3], (float)u[4], (float)u[5]);
            return t + Vector3.Cross(r, p - g);
        }
    }

    /// <summary>
    /// Triangular shell elements (vertices) in the report.
    /// </summary>
    public static class VertexOperations
    {
        public static string[] GetExcelHeadersVertexInput() => new[] { "Vertex", "Node 1", "Node 2", "Node 3", "Material", "t1", "t2", "t3" };
        public static string[] GetExcelHeadersDimensionVertexInput() => new[] { "", "", "", "", "", "[L]", "[L]", "[L]" };

        public static object[] GetExcelValuesVertexInput(Collections collections, Vertex v)
        {
            string material = collections.Templates.TryGetValue(v.MaterialKey, out var t) ? t.Name : "";
            return new object[] { v.Key, v.NodeKeys[0], v.NodeKeys[1], v.NodeKeys[2], material, v.Thickness[0], v.Thickness[1], v.Thickness[2] };
        }

        public static string[] GetExcelHeadersGDispl() => new[] { "Step", "Vertex", "Ux", "Uy", "Uz", "Rx", "Ry", "Rz" };
        public static string[] GetExcelHeadersDimensionGDispl() => new[] { "", "", "[L]", "[L]", "[L]", "[rad]", "[rad]", "[rad]" };

        public static object[] GetExcelValuesGDispl(string step, Vertex v)
        {
            double[] u = v.Status?.U ?? new double[6];
            return new object[] { step, v.Key }.Concat(u.Take(6).Cast<object>()).ToArray();
        }

        public static string[] GetExcelHeadersNodeDispl() => new[] { "Step", "Vertex", "Node", "Ux", "Uy", "Uz" };

        /// <summary>
        /// Displacements of the three nodes of the vertex, moving rigidly with it.
        /// </summary>
        public static Vector3[] GetNodeDisplacement(Collections collections, Vertex v)
        {
            double[] u = v.Status?.U ?? new double[6];
            if (u.Length < 6)
                return new Vector3[3];
            Vector3 g = ElementTools.Centroid(collections, v);
            return v.NodeKeys.Select(k => NodeOperations.RigidDisplacement(u, g, collections.Nodes.Get(k).Point)).ToArray();
        }

        public static object[] GetExcelValuesNodeDispl(string step, Vertex v, int node, ref Vector3[] displacements)
        {
            return new object[] { step, v.Key, v.NodeKeys[node], displacements[node].X, displacements[node].Y, displacements[node].Z };
        }

        public static string[] GetExcelHeadersStressEdges() => Interface.GetExcelHeadersStressEdges();
        public static string[] GetExcelHeadersDimensionStressEdges() => Interface.GetExcelHeadersDimensionStressEdges();

        public static object[] GetExcelValuesStressEdges(string step, Vertex v, int edge, Interface i)
        {
            return i.GetExcelValuesStressEdges(step, "Vertex " + v.Key + " edge " + (edge + 1));
        }
    }

    /// <summary>
    /// Trusses (tie rods) in the report.
    /// </summary>
    public static class TrussOperations
    {
        public static string[] GetExcelHeadersTrussInput() => new[] { "Truss", "Node 1", "Node 2", "Material", "Area", "Length" };
        public static string[] GetExcelHeadersDimensionTrussInput() => new[] { "", "", "", "", "[L2]", "[L]" };

        public static object[] GetExcelTrussInputValues(Collections collections, Truss t)
        {
            string material = collections.Templates.TryGetValue(t.MaterialKey, out var m) ? m.Name : "";
            return new object[] { t.Key, t.NodeKeys[0], t.NodeKeys[1], material, t.Spring.Area, ElementTools.Distance(collections, t.NodeKeys[0], t.NodeKeys[1]) };
        }

        public static string[] GetExcelHeadersResponse() => new[] { "Step", "Truss", "N", "Elongation", "Phase" };
        public static string[] GetExcelHeadersDimensionResponse() => new[] { "", "", "[F]", "[L]", "" };

        public static object[] GetExcelValuesResponse(string step, Truss t)
        {
            return new object[] { step, t.Key, t.Spring.F, t.Spring.U, t.Spring.Phase.ToString() };
        }
    }

    /// <summary>
    /// Solid blocks in the report.
    /// </summary>
    public static class SolidOperations
    {
        public static string[] GetExcelHeadersSolidInput() => new[] { "Solid", "Node 1", "Node 2", "Node 3", "Node 4", "Node 5", "Node 6", "Node 7", "Node 8", "Material", "Volume" };
        public static string[] GetExcelHeadersDimensionSolidInput() => new[] { "", "", "", "", "", "", "", "", "", "", "[L3]" };

        public static object[] GetExcelValuesSolidInput(Collections collections, Solid s)
        {
            string material = collections.Templates.TryGetValue(s.MaterialKey, out var m) ? m.Name : "";
            var nodes = s.NodeKeys.Select(k => collections.Nodes.Get(k)).ToList();
            return s.NodeKeys.Cast<object>().Prepend(s.Key).Append(material).Append(nodes.Contains(null) ? 0 : s.GetVolume(nodes)).ToArray();
        }
    }

    /// <summary>
    /// Frames: report rows and the diagrams of their section responses.
    /// </summary>
    public static class FrameOperations
    {
        public static string[] GetExcelHeadersFrameInput() => new[] { "Frame", "Node 1", "Node 2", "Section", "Material", "Length", "Sections" };
        public static string[] GetExcelHeadersDimensionFrameInput() => new[] { "", "", "", "", "", "[L]", "" };

        public static object[] GetExcelFrameInputValues(Collections collections, Frame f)
        {
            string section = collections.Templates.TryGetValue(f.SectionTemplateKey, out var s) ? s.Name : "";
            string material = collections.Templates.TryGetValue(f.MaterialKey, out var m) ? m.Name : "";
            return new object[] { f.Key, f.NodeKeys[0], f.NodeKeys[1], section, material, ElementTools.Distance(collections, f.NodeKeys[0], f.NodeKeys[1]), f.NSections };
        }

        /// <summary>
        /// Diagram strip of section index of the frame (sections of the model in use): from the
        /// start to the end of its integration length along the frame (abscissa), from 0 to its
        /// value (ordinate), red for positive values and blue for negative ones.
        /// </summary>
        public static void GetResponse(Frame frame, int index, out double[] abscissa, out double[] ordinate, out System.Drawing.Color color, out double value, ResponseTypeEnum responseType)
        {
            FrameSection section = Model.GetIstance().Collections.FrameSections.Get(frame.SectionKeys[index]);
            value = section == null ? 0 : SectionValue(section.Status, responseType);
            double x0 = section == null ? 0 : section.Abscissa - section.Length / 2, x1 = section == null ? 0 : section.Abscissa + section.Length / 2;
            abscissa = new[] { x0, x1, x1, x0 };
            ordinate = new[] { 0, 0, value, value };
            color = value >= 0 ? System.Drawing.Color.Red : System.Drawing.Color.Blue;
        }

        /// <summary>
        /// Value of a response of a section state: forces N, My, Mz, Mt, Vy, Vz, the deformations
        /// that go with them, the damage factors.
        /// </summary>
        internal static double SectionValue(FrameSectionState s, ResponseTypeEnum responseType)
        {
            switch (responseType)
            {
                case ResponseTypeEnum.FrameN: case ResponseTypeEnum.N: return s.Forces[0];
                case ResponseTypeEnum.FrameMy: case ResponseTypeEnum.My: return s.Forces[1];
                case ResponseTypeEnum.FrameMz: case ResponseTypeEnum.Mz: return s.Forces[2];
                case ResponseTypeEnum.FrameMt: case ResponseTypeEnum.Mt: return s.Forces[3];
                case ResponseTypeEnum.FrameVY: case ResponseTypeEnum.ShearForceY: return s.Forces[4];
                case ResponseTypeEnum.FrameVZ: case ResponseTypeEnum.ShearForceZ: return s.Forces[5];
                case ResponseTypeEnum.FrameM: return Math.Sqrt(s.Forces[1] * s.Forces[1] + s.Forces[2] * s.Forces[2]);
                case ResponseTypeEnum.FrameCurvaY: return s.Deformations[1];
                case ResponseTypeEnum.FrameCurvaZ: return s.Deformations[2];
                case ResponseTypeEnum.FrameCurvaT: return s.Deformations[3];
                case ResponseTypeEnum.FrameCurva: return Math.Sqrt(s.Deformations[1] * s.Deformations[1] + s.Deformations[2] * s.Deformations[2]);
                case ResponseTypeEnum.FrameBetaX: return s.BetaX;
                case ResponseTypeEnum.FrameBetaY: return s.BetaY;
                case ResponseTypeEnum.FrameBetaZ: return s.BetaZ;
                case ResponseTypeEnum.FrameBetaT: return s.BetaT;
                default: return 0;
            }
        }
    }

    /// <summary>
    /// Interfaces of the multi-frame connections: response of their springs.
    /// </summary>
    public static class InterfaceMFOperations
    {
        /// <summary>
        /// Spring index of the row the response type shows (transversal, sliding, out-of-plane
        /// sliding), drawn as its strip of the interface in the interface's plane: along the
        /// interface from its first node, across it over the spring's area divided by its strip
        /// width. value is the spring's stress (its phase for the phase responses), coloured on
        /// the colour map.
        /// </summary>
        public static void GetSpringResponse(InterfaceMF i, ResponseTypeEnum responseType, int index, ref Vector2[] points, ref System.Drawing.Color color, ref double value)
        {
            string name = responseType.ToString();
            Spring[] springs = name.StartsWith("Slid_") || responseType == ResponseTypeEnum.TypeModel3 ? i.GetSlid()
                : name.StartsWith("SlidOutPlan") || responseType == ResponseTypeEnum.TypeModel4 ? i.GetSlidOutPlan() : i.GetTrasv();
            Spring s = springs[index];
            double length = ElementTools.Distance(Model.GetIstance().Collections, i.NodeKeys[0], i.NodeKeys[1]);
            float w = (float)(length / springs.Length), x = w * index;
            float h = w > 0 ? (float)(s.Area / w) : 0;
            points = new[] { new Vector2(x, 0), new Vector2(x + w, 0), new Vector2(x + w, h), new Vector2(x, h) };
            value = name.Contains("Phase") ? (int)s.Phase : s.Area > 0 ? s.F / s.Area : 0;
            Color c = ModelDrawer.GetColor((float)value);
            color = System.Drawing.Color.FromArgb(c.A, c.R, c.G, c.B);
        }
    }

    /// <summary>
    /// Bilinear mapping of the natural coordinates of a four-node element.
    /// </summary>
    public static class IntrinsicOperations
    {
        /// <summary>
        /// Point of the element with corners (in order round it) at the natural coordinates
        /// (xi, eta) in [-1, 1] × [-1, 1].
        /// </summary>
        public static Vector2 GetNaturalCoordinate(Vector2 natural, Vector2[] corners)
        {
            float xi = natural.X, eta = natural.Y;
            float[] n = { (1 - xi) * (1 - eta) / 4, (1 + xi) * (1 - eta) / 4, (1 + xi) * (1 + eta) / 4, (1 - xi) * (1 + eta) / 4 };
            Vector2 p = Vector2.Zero;
            for (int k = 0; k < 4; k++)
                p += corners[k] * n[k];
            return p;
        }
    }

    /// <summary>
    /// Model points of the analyses.
    /// </summary>
    public static class ModelPointOperations
    {
        public static string[] GetExcelHeadersInput() => new[] { "Analysis", "Model point", "Name", "Element", "X", "Y", "Z", "Active", "Control point" };

        public static object[] GetExcelInputValues(Collections collections, Analysis analysis, ModelPoint point)
        {
            bool active = analysis.ActiveModelPoints.TryGetValue(point.Key, out bool a) && a;
            return new object[] { analysis.Name, point.Key, point.Name, point.GetElement(), point.Point.X, point.Point.Y, point.Point.Z, active, analysis.MasterPoint == point.Key };
        }

        /// <summary>
        /// Brings the model points of the analysis in line with those of the model: new ones are
        /// active, those no longer in the model are dropped.
        /// </summary>
        public static void UpdateAnalysis(Collections collections, Analysis analysis)
        {
            foreach (int key in analysis.ActiveModelPoints.Keys.Where(k => !collections.ModelPoints.ContainsKey(k)).ToList())
                analysis.ActiveModelPoints.Remove(key);
            foreach (int key in collections.ModelPoints.Collection.Keys.Where(k => !analysis.ActiveModelPoints.ContainsKey(k)))
                analysis.ActiveModelPoints.Add(key, true);
        }

        /// <summary>
        /// The control point of the analysis must be an active model point: otherwise the first
        /// active one becomes it (-1 when there is none).
        /// </summary>
        public static void UpdateMasterPointAnalysis(Collections collections, Analysis analysis)
        {
            if (analysis.ActiveModelPoints.TryGetValue(analysis.MasterPoint, out bool active) && active)
                return;
            analysis.MasterPoint = analysis.ActiveModelPoints.Where(p => p.Value).Select(p => p.Key).DefaultIfEmpty(-1).First();
        }
    }

    static class ElementTools
    {
        internal static Vector3 Centroid(Collections collections, ComputationalElement e)
        {
            return UtilityLibrary.Matematics.Operations.ComputeG(e.NodeKeys.Select(k => collections.Nodes.Get(k).Point).ToArray());
        }

        internal static double Distance(Collections collections, int node1, int node2)
        {
            Node a = collections.Nodes.Get(node1), b = collections.Nodes.Get(node2);
            return a == null || b == null ? 0 : Vector3.Distance(a.Point, b.Point);
        }
    }
}
