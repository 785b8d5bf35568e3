using System;
using System.Collections.Generic;
using System.Linq;
using MatrixManager;
using Microsoft.Xna.Framework;
using ModelLibrary;
using ModelManagement;
using ModelManagement.GeometryElementsOperations;
using Objects;
using Objects.ComputationalElements;
using Objects.Loads;
using UtilityLibrary.Matematics;
using UtilityLibrary.Tipi;

namespace SolverRuntime.Solving
{
    /// <summary>
    /// Loads of the load templates assigned to elements (Collections.LoadElements). Each item of a
    /// template acts in its load condition with its value along the positive global axis of its
    /// direction: a point load (force) on a node or at the centroid of an element, a line load
    /// (force per length) along a frame, truss or fiber or along the load line of a vertex, an area
    /// load (force per area) on the mid-surface of a quad or vertex, a vault load (force per area)
    /// on the projection of that surface on the plane normal to its direction. A distributed load
    /// on an element that is not computational (a vault, a panel, a geometry frame ...) acts on the
    /// elements meshed from it. Distributed loads are integrated at Gauss points; the force of each
    /// point goes to the generalized DOFs of its element through the element's shape functions.
    /// In a sub-combination of a load position of a bridge schema, the loads of the traffic
    /// conditions act moved along the bridge's axis (X) by the position's abscissa.
    /// </summary>
    internal static class ElementLoads
    {
        /// <summary>Force F at point X of element El; Warp is a quad's warping shape at X.</summary>
        internal class PointForce
        {
            internal ComputationalElement El;
            internal Vector3 X;
            internal Vector3 F;
            internal double Warp;
        }

        private static readonly double[] LineXi = { 0.5 - 0.5 * Math.Sqrt(0.6), 0.5, 0.5 + 0.5 * Math.Sqrt(0.6) };
        private static readonly double[] LineW = { 5.0 / 18, 8.0 / 18, 5.0 / 18 };

        /// <summary>
        /// The forces of the loads of condition lc times coefficient; those of a traffic condition
        /// (vehicles, centrifugal, braking, hunting) moved by shift onto the elements they then lie
        /// on. Loads that reach no element they can act on are named in leftOut.
        /// </summary>
        internal static IEnumerable<PointForce> Forces(Collections c, LoadCondition lc, double coefficient, ICollection<string> leftOut, Vector3 shift)
        {
            bool traffic = lc.IsVehicle() || lc.IsCentrifuga() || lc.IsfrenaturaAvviamento() || lc.IsSerpeggio();
            foreach (LoadElement le in c.LoadElements.Collection.Values)
            {
                var template = ModelManager.Template(c, le.IdLoadTemplate) as LoadTemplate;
                if (template == null)
                    continue;
                foreach (LoadTemplateItem item in template.LoadtemplateItemList.Values.Where(i => i.IdLoadCondition == lc.Id))
                {
                    Vector3 d = item.Direction == DirectionEnum.X ? Vector3.UnitX : item.Direction == DirectionEnum.Y ? Vector3.UnitY : item.Direction == DirectionEnum.Z ? Vector3.UnitZ : Vector3.Zero;
                    List<PointForce> forces = d == Vector3.Zero ? new List<PointForce>() : Forces(c, le, template.PurposeType, d, coefficient * item.Value).ToList();
                    if (traffic && shift != Vector3.Zero)
                        forces = forces.SelectMany(f => Moved(c, f, shift)).ToList();
                    if (forces.Count == 0)
                    {
                        leftOut.Add("Load " + le.Key + " (" + template.Name + ", " + item.Direction + ") on " + le.ElementType + " " + le.ElementKey + ": not applied");
                        continue;
                    }
                    foreach (PointForce f in forces)
                        yield return f;
                }
            }
        }

        private static IEnumerable<PointForce> Forces(Collections c, LoadElement le, PurposeTypeEnum purpose, Vector3 d, double value)
        {
            if (purpose == PurposeTypeEnum.PointLoad)
            {
                if (le.ElementType == ElementTypeEnum.Node && c.NodeC.Get(le.ElementKey) == null)
                {
                    // A node of rigid elements only: the load is shared by the elements on it.
                    List<ComputationalElement> els = ModelManager.RigidElements(c).Where(e => e.NodeKeys.Contains(le.ElementKey)).ToList();
                    foreach (ComputationalElement el in els)
                    {
                        int i = Array.IndexOf(el.NodeKeys, le.ElementKey);
                        yield return new PointForce { El = el, X = c.Nodes.Get(le.ElementKey).Point, F = d * (float)(value / els.Count), Warp = i % 2 == 0 ? 1 : -1 };
                    }
                    yield break;
                }
                var target = (le.ElementType == ElementTypeEnum.Node ? c.NodeC.Get(le.ElementKey) : c.TryGetElement(le.ElementKey, le.ElementType)) as ComputationalElement;
                if (target != null)
                    yield return new PointForce { El = target, X = target is NodeC n ? n.node.Point : target.G, F = d * (float)value };
                yield break;
            }
            var targets = c.TryGetElement(le.ElementKey, le.ElementType) is ComputationalElement one ? new[] { one }
                : ModelManager.ComputationalElements(c).Where(e => !(e is NodeC) && e.ParentKey == le.ElementKey && e.ParentTypeElement == le.ElementType);
            foreach (ComputationalElement el in targets)
            {
                Vector3[] p = el.NodeKeys.Select(k => c.Nodes.Get(k).Point).ToArray();
                if (purpose == PurposeTypeEnum.LineLoad && (el is Frame || el is Truss || el is Fiber || el is Vertex))
                {
                    Vector3[] line = el is Vertex v ? v.LoadTemplateLinePoints : p;
                    float length = (line[1] - line[0]).Length();
                    for (int g = 0; g < (length > 0 ? 3 : 0); g++)
                        yield return new PointForce { El = el, X = line[0] + (line[1] - line[0]) * (float)LineXi[g], F = d * (float)(value * length * LineW[g]) };
                }
                else if ((purpose == PurposeTypeEnum.AreaLoad || purpose == PurposeTypeEnum.VaultLoad) && (el is Quad || el is Vertex))
                    foreach (PointForce f in Surface(el, p, d, value, purpose == PurposeTypeEnum.VaultLoad))
                        yield return f;
            }
        }

        /// <summary>
        /// Load value per unit area of the mid-surface p (per unit of its projection normal to d
        /// when projected): 2 × 2 Gauss points on a quad's bilinear surface, 3 points on a triangle.
        /// </summary>
        private static IEnumerable<PointForce> Surface(ComputationalElement el, Vector3[] p, Vector3 d, double value, bool projected)
        {
            double a = 1 / Math.Sqrt(3);
            double[,] points = p.Length == 4 ? new[,] { { -a, -a, 1 }, { a, -a, 1 }, { a, a, 1 }, { -a, a, 1 } }
                : new[,] { { 1.0 / 6, 1.0 / 6, 1.0 / 6 }, { 2.0 / 3, 1.0 / 6, 1.0 / 6 }, { 1.0 / 6, 2.0 / 3, 1.0 / 6 } };
            for (int g = 0; g < points.GetLength(0); g++)
            {
                Vector3 dx, dy;
                double warp;
                Vector3 x = At(p, points[g, 0], points[g, 1], out dx, out dy, out warp);
                Vector3 n = Vector3.Cross(dx, dy);
                double area = points[g, 2] * (projected ? Math.Abs(Vector3.Dot(n, d)) : n.Length());
                yield return new PointForce { El = el, X = x, F = d * (float)(value * area), Warp = warp };
            }
        }

        /// <summary>
        /// Point, tangents and warping shape at (xi, eta) of the mid-surface p: the bilinear
        /// surface of a quad (xi, eta from -1 to 1), or a triangle (xi, eta the shares of p[1], p[2]).
        /// </summary>
        private static Vector3 At(Vector3[] p, double xi, double eta, out Vector3 dx, out Vector3 dy, out double warp)
        {
            warp = 0;
            if (p.Length != 4)
            {
                dx = p[1] - p[0];
                dy = p[2] - p[0];
                return p[0] + dx * (float)xi + dy * (float)eta;
            }
            double[] sx = { -1, 1, 1, -1 }, sy = { -1, -1, 1, 1 };
            Vector3 x = dx = dy = Vector3.Zero;
            for (int i = 0; i < 4; i++)
            {
                x += p[i] * (float)((1 + sx[i] * xi) * (1 + sy[i] * eta) / 4);
                dx += p[i] * (float)(sx[i] * (1 + sy[i] * eta) / 4);
                dy += p[i] * (float)(sy[i] * (1 + sx[i] * xi) / 4);
                warp += (i % 2 == 0 ? 1 : -1) * (1 + sx[i] * xi) * (1 + sy[i] * eta) / 4;
            }
            return x;
        }

        /// <summary>
        /// Shift of the traffic loads in sub-combination comb: along the bridge's axis (X) by the
        /// abscissa of the load position of its schema; none without a schema or position.
        /// </summary>
        internal static Vector3 TrafficShift(Collections c, LoadCombination combination, int comb)
        {
            int schemaKey = -1, position = 0;
            BridgeOperations.GetPositionVehicleLoad(c, combination, comb, ref schemaKey, ref position);
            return position > 0 && ModelManager.Template(c, schemaKey) is Schema s ? Vector3.UnitX * (float)s.GetAbscissaFirstCorsia(position) : Vector3.Zero;
        }

        /// <summary>
        /// The force moved by shift onto the elements its point then lies on: a node there (shared
        /// by the rigid elements on it when it is not computational), else the frame, truss or
        /// fiber whose axis, or the quad or vertex whose mid-surface passes through it; none when it
        /// lies on no element.
        /// </summary>
        private static IEnumerable<PointForce> Moved(Collections c, PointForce pf, Vector3 shift)
        {
            Vector3 x = pf.X + shift;
            Node node = c.Nodes.Collection.Values.FirstOrDefault(n => Vector3.Distance(n.Point, x) <= Operations.ToleranceNode);
            List<PointForce> onNode = node == null ? new List<PointForce>()
                : Forces(c, new LoadElement { ElementKey = node.Key, ElementType = ElementTypeEnum.Node }, PurposeTypeEnum.PointLoad, pf.F, 1).ToList();
            if (onNode.Count > 0)
                return onNode;
            foreach (ComputationalElement el in ModelManager.ComputationalElements(c).Where(e => !(e is NodeC)))
            {
                Vector3[] p = el.NodeKeys.Select(k => c.Nodes.Get(k).Point).ToArray();
                double warp = 0;
                if ((el is Frame || el is Truss || el is Fiber) ? ModelMesher.OnSegment(x, p[0], p[1]) : (el is Quad || el is Vertex) && OnSurface(p, x, out warp))
                    return new[] { new PointForce { El = el, X = x, F = pf.F, Warp = warp } };
            }
            return onNode;
        }

        /// <summary>
        /// Whether x lies on the mid-surface p (within the node tolerance), with the warping shape
        /// there: its natural coordinates found by Newton's method from the centre.
        /// </summary>
        private static bool OnSurface(Vector3[] p, Vector3 x, out double warp)
        {
            double xi = p.Length == 4 ? 0 : 1.0 / 3, eta = xi;
            Vector3 dx, dy, r;
            for (int it = 0; it < 10; it++)
            {
                r = x - At(p, xi, eta, out dx, out dy, out warp);
                double a = dx.LengthSquared(), b = Vector3.Dot(dx, dy), d = dy.LengthSquared(), rx = Vector3.Dot(r, dx), ry = Vector3.Dot(r, dy);
                xi += (d * rx - b * ry) / (a * d - b * b);
                eta += (a * ry - b * rx) / (a * d - b * b);
            }
            r = x - At(p, xi, eta, out dx, out dy, out warp);
            const double tol = 1e-6;
            bool inside = p.Length == 4 ? Math.Abs(xi) <= 1 + tol && Math.Abs(eta) <= 1 + tol : xi >= -tol && eta >= -tol && xi + eta <= 1 + tol;
            return inside && r.Length() <= Operations.ToleranceNode;
        }

        /// <summary>
        /// Rows of the element's generalized displacements (its map on the global DOFs) and the
        /// generalized forces b of the point force on them: the force on a node; the linear
        /// (axial) and Hermite (bending) shape functions at the point's abscissa on a frame, the
        /// linear ones on a truss or fiber; the force and its moment about G on a rigid element,
        /// and the warping shape times the force along e3 on a quad.
        /// </summary>
        internal static AfferenceMatrix[] Rows(Collections c, PointForce pf, out double[] b)
        {
            ComputationalElement el = pf.El;
            AfferenceMatrix[] map = ModelManager.DisplacementMap(c, el);
            b = new double[map.Length];
            Vector3 F = pf.F;
            if (el is NodeC)
            {
                b[0] = F.X; b[1] = F.Y; b[2] = F.Z;
            }
            else if (el is Frame || el is Truss || el is Fiber)
            {
                Vector3 p1 = c.Nodes.Get(el.NodeKeys[0]).Point, axis = c.Nodes.Get(el.NodeKeys[1]).Point - p1;
                double L = axis.Length(), xi = Math.Max(0, Math.Min(1, Vector3.Dot(pf.X - p1, axis) / (L * L)));
                int s = map.Length / 2;
                double[] q = new double[12];
                q[0] = (1 - xi) * F.X; q[1] = (1 - xi) * F.Y; q[2] = (1 - xi) * F.Z;
                q[6] = xi * F.X; q[7] = xi * F.Y; q[8] = xi * F.Z;
                if (el is Frame)
                {
                    Vector3[] e = { el.ReferenceSystem.e1, el.ReferenceSystem.e2, el.ReferenceSystem.e3 };
                    double fx = Vector3.Dot(F, e[0]), fy = Vector3.Dot(F, e[1]), fz = Vector3.Dot(F, e[2]);
                    double n1 = 1 - 3 * xi * xi + 2 * xi * xi * xi, n2 = L * (xi - 2 * xi * xi + xi * xi * xi);
                    double n3 = 3 * xi * xi - 2 * xi * xi * xi, n4 = L * (xi * xi * xi - xi * xi);
                    // Local (u, v, w, θx, θy, θz) of each node, θz = v', θy = -w'.
                    double[] l = { (1 - xi) * fx, n1 * fy, n1 * fz, 0, -n2 * fz, n2 * fy, xi * fx, n3 * fy, n3 * fz, 0, -n4 * fz, n4 * fy };
                    for (int blk = 0; blk < 4; blk++)
                        for (int i = 0; i < 3; i++)
                            q[3 * blk + i] = e[0].Get(i) * l[3 * blk] + e[1].Get(i) * l[3 * blk + 1] + e[2].Get(i) * l[3 * blk + 2];
                }
                for (int i = 0; i < 3; i++)
                {
                    b[i] = q[i];
                    b[s + i] = q[6 + i];
                    if (s == 6)
                    {
                        b[3 + i] = q[3 + i];
                        b[9 + i] = q[9 + i];
                    }
                }
            }
            else
            {
                Vector3 m = Vector3.Cross(pf.X - el.G, F);
                double[] v = { F.X, F.Y, F.Z, m.X, m.Y, m.Z };
                for (int j = 0; j < Math.Min(6, b.Length); j++)
                    b[j] = v[j];
                if (b.Length > 6)
                    b[6] = pf.Warp * Vector3.Dot(el.ReferenceSystem.e3, F);
            }
            return map;
        }

        /// <summary>
        /// Lumped masses m (per global direction) at the point of a force, on the diagonal of the
        /// element's rows: on a node's translations; on the translations of the two nodes of a
        /// frame, truss or fiber by the lever rule; on a rigid element's translations, and as
        /// m r² on its rotations about G.
        /// </summary>
        internal static AfferenceMatrix[] MassRows(Collections c, PointForce pf, double[] m, out double[] diag)
        {
            ComputationalElement el = pf.El;
            AfferenceMatrix[] map = ModelManager.DisplacementMap(c, el);
            diag = new double[map.Length];
            if (el is Frame || el is Truss || el is Fiber)
            {
                Vector3 p1 = c.Nodes.Get(el.NodeKeys[0]).Point, axis = c.Nodes.Get(el.NodeKeys[1]).Point - p1;
                double xi = Math.Max(0, Math.Min(1, Vector3.Dot(pf.X - p1, axis) / axis.LengthSquared()));
                for (int k = 0; k < 3; k++)
                {
                    diag[k] = (1 - xi) * m[k];
                    diag[map.Length / 2 + k] = xi * m[k];
                }
                return map;
            }
            Vector3 r = pf.X - el.G;
            Vector3[] axes = { Vector3.UnitX, Vector3.UnitY, Vector3.UnitZ };
            for (int k = 0; k < 3; k++)
            {
                diag[k] = m[k];
                if (el is NodeC)
                    continue;
                Vector3 arm = Vector3.Cross(r, axes[k]);
                for (int i = 0; i < 3; i++)
                    diag[3 + i] += m[k] * arm.Get(i) * arm.Get(i);
            }
            return map;
        }

        private static double Get(this Vector3 v, int i)
        {
            return i == 0 ? v.X : i == 1 ? v.Y : v.Z;
        }
    }
}
