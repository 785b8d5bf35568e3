using System.Linq;
using Microsoft.Xna.Framework;
using Objects.ElementStates;
using Matematics = UtilityLibrary.Matematics;

namespace Objects
{
    // Rows of the Excel report: headers, units of measure ([L] length, [F] force, [rad] angle)
    // and the values of an element.

    public partial class Quad
    {
        /// <summary>
        /// Displacements of the corners from the element's generalized displacements (its current
        /// state): for each corner the sum over the seven components of U[j] times the corner's
        /// shape function.
        /// </summary>
        public Vector3[] GetNodeDisplacement()
        {
            // Corners are taken in node order; d[k] below belongs to the k-th node.
            Vector3[] p = getNodes().Select(n => n.Point).ToArray();
            Vector3 g = Matematics.Operations.ComputeG(p);
            // An element without a state uses zeros, so every corner displacement is zero.
            double[] u = Status?.U ?? new double[Dofs];
            var d = new Vector3[4];
            double[] f1 = null, f2 = null, f3 = null, f4 = null, n1 = null, n2 = null, n3 = null, n4 = null;
            // The loop is bounded by both lengths. A shorter U stops early, and entries past Dofs
            // are ignored.
            for (int j = 0; j < u.Length && j < Dofs; j++)
            {
                // ShapeFunction may reassign f1..f4 through ref, so the array of corners is
                // rebuilt for each component. Only the first three entries of each are read.
                ShapeFunction(j, -1, p, g, ref f1, ref f2, ref f3, ref f4, ref n1, ref n2, ref n3, ref n4);
                double[][] f = { f1, f2, f3, f4 };
                for (int k = 0; k < 4; k++)
                    d[k] += new Vector3((float)(u[j] * f[k][0]), (float)(u[j] * f[k][1]), (float)(u[j] * f[k][2]));
            }
            return d;
        }

        public static string[] GetExcelHeadersQuadInput1() => new[] { "Quad", "Node 1", "Node 2", "Node 3", "Node 4", "Material", "t1", "t2", "t3", "t4" };
        public static string[] GetExcelHeadersDimensionQuadInput1() => new[] { "", "", "", "", "", "", "[L]", "[L]", "[L]", "[L]" };

        public static object[] GetExcelValuesQuadInput1(ModelLibrary.Collections collections, Quad quad)
        {
            // If no template has the material key, the column is empty instead of failing.
            string material = collections.Templates.TryGetValue(quad.MaterialKey, out var t) ? t.Name : "";
            // Thickness must have at least four entries, one per corner.
            return new object[] { quad.Key, quad.NodeKey1, quad.NodeKey2, quad.NodeKey3, quad.NodeKey4, material,
                quad.Thickness[0], quad.Thickness[1], quad.Thickness[2], quad.Thickness[3] };
        }

        public static string[] GetExcelHeadersGDispl() => new[] { "Step", "Quad", "Ux", "Uy", "Uz", "Rx", "Ry", "Rz", "W" };
        public static string[] GetExcelHeadersDimensionGDispl() => new[] { "", "", "[L]", "[L]", "[L]", "[rad]", "[rad]", "[rad]", "[L]" };

        public static object[] GetExcelValuesGDispl(string step, Quad quad)
        {
            double[] u = quad.Status?.U ?? new double[Dofs];
            // The row has 2 + U.Length columns. It matches the nine headers only when U holds
            // seven values.
            return new object[] { step, quad.Key }.Concat(u.Cast<object>()).ToArray();
        }

        public static string[] GetExcelHeadersNodeDispl() => new[] { "Step", "Quad", "Node", "Ux", "Uy", "Uz" };
        public static string[] GetExcelHeadersDimensionNodeDispl() => new[] { "", "", "", "[L]", "[L]", "[L]" };

        public object[] GetExcelValuesNodeDispl(string step, int node, ref Vector3[] displacements)
        {
            // node is the corner index 0..3 into both NodeKeys and displacements. The array passed
            // by ref is only read.
            return new object[] { step, Key, NodeKeys[node], displacements[node].X, displacements[node].Y, displacements[node].Z };
        }

        public static string[] GetExcelHeadersStressEdges() => Interface.GetExcelHeadersStressEdges();
        public static string[] GetExcelHeadersDimensionStressEdges() => Interface.GetExcelHeadersDimensionStressEdges();

        /// <summary>
        /// Forces on edge edge of the quad named name, carried by the interface.
        /// </summary>
        public static object[] GetExcelValuesStressEdges(string step, string name, int edge, Interface interf)
        {
            // The edge index is zero-based and the label one-based: edge 0 of "Q5" becomes "Q5
            // edge 1".
            return interf.GetExcelValuesStressEdges(step, name + " edge " + (edge + 1));
        }
    }

    public partial class Interface
    {
        public static string[] GetExcelHeadersStressEdges() => new[] { "Step", "Element", "Interface", "N", "V", "V out of plane" };
        public static string[] GetExcelHeadersDimensionStressEdges() => new[] { "", "", "", "[F]", "[F]", "[F]" };

        /// <summary>
        /// Row of the interface's resultant forces: normal (transversal springs), in-plane and
        /// out-of-plane sliding; the element column names the element it borders (by default
        /// its first parent).
        /// </summary>
        public object[] GetExcelValuesStressEdges(string step, string element = null)
        {
            // Each force column sums F over one spring group. A null element argument falls back
            // to the first parent's type and key.
            return new object[] { step, element ?? ParentTypeElement1 + " " + ParentElementKey1, Key, GetTrasv().Sum(s => s.F), GetSlid().Sum(s => s.F), GetSlidOutPlan().Sum(s => s.F) };
        }
    }

    public partial class Restraint
    {
        public static string[] GetExcelHeadersPointRestraintInput() => new[] { "Restraint", "Name", "Type", "Node", "Material", "UX", "UY", "UZ", "RX", "RY", "RZ" };
        public static string[] GetExcelHeadersDimensionPointRestraintInput() => new[] { "", "", "", "", "", "", "", "", "", "", "" };
        public static string[] GetExcelHeadersLineRestraintInput() => new[] { "Restraint", "Name", "Type", "Node 1", "Node 2", "Material", "Length" };
        public static string[] GetExcelHeadersDimensionLineRestraintInput() => new[] { "", "", "", "", "", "", "[L]" };
        public static string[] GetExcelHeadersStressEdges() => Interface.GetExcelHeadersStressEdges();
        public static string[] GetExcelHeadersDimensionStressEdges() => Interface.GetExcelHeadersDimensionStressEdges();

        public object[] GetExcelPointRestraintInputValues()
        {
            // A restraint without nodes writes -1. One fixed/free column is written per Restrained
            // flag; the header has six.
            return new object[] { Key, Name, Type, NodeKeys.Length > 0 ? NodeKeys[0] : -1, MaterialKey }.Concat(Restrained.Select(r => (object)(r ? "fixed" : "free"))).ToArray();
        }

        public object[] GetExcelLineRestraintInputValues()
        {
            // A missing node writes -1, and a missing length writes 0.
            return new object[] { Key, Name, Type, NodeKeys.Length > 0 ? NodeKeys[0] : -1, NodeKeys.Length > 1 ? NodeKeys[1] : -1, MaterialKey, Length.Length > 0 ? Length[0] : 0 };
        }

        public static object[] GetExcelValuesStressEdges(string step, string name, Interface interf)
        {
            return interf.GetExcelValuesStressEdges(step, name);
        }
    }
}
