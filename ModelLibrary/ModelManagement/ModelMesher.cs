using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using ModelLibrary;
using Objects;
using Objects.ComputationalElements;
using Objects.Material;
using UtilityLibrary;
using UtilityLibrary.Tipi;
using Matematics = UtilityLibrary.Matematics;

namespace ModelManagement
{
    /// <summary>
    /// Generation of the computational model from the geometric one: quads of the panels and
    /// arches, frames of the geometric frames, then the interfaces between adjacent shells and
    /// solids, the restraints of the line restraints and the computational nodes of the frames.
    /// </summary>
    public static class ModelMesher
    {
        public delegate void EndTaskEventHandler();

        /// <summary>
        /// Raised when a generation ends (completed or stopped).
        /// </summary>
        public static event EndTaskEventHandler EndTaskEvent;

        static volatile bool _stop;

        /// <summary>
        /// Stops the generation in progress.
        /// </summary>
        public static void Dispose()
        {
            _stop = true;
        }

        public static IEnumerable<Element> GetGeometryElements(Collections c)
        {
            return c.GeometryPanels.Collection.Values.Cast<Element>().Concat(c.Archs.Collection.Values).Concat(c.GeometryFrames.Collection.Values)
                .Concat(c.BarrelVaults.Collection.Values).Concat(c.CrossVaults.Collection.Values).Concat(c.CloisterVaults.Collection.Values)
                .Concat(c.SpecchioVaults.Collection.Values).Concat(c.DomicalVaults.Collection.Values).Concat(c.Drums.Collection.Values)
                .Concat(c.Domes.Collection.Values).Concat(c.Bridges.Collection.Values);
        }

        /// <summary>
        /// Meshes again the geometric elements that changed (or have no mesh yet), then rebuilds
        /// interfaces, restraints and computational nodes.
        /// </summary>
        public static void UpdateComputationalModel(Collections c)
        {
            _stop = false;
            try
            {
                var nodes = new NodeFinder(c);
                foreach (Element e in GetGeometryElements(c).ToList())
                {
                    if (_stop)
                        return;
                    if (!e.IsGeometryModified && Children(c, e).Any())
                        continue;
                    RemoveChildren(c, e);
                    if (e is GeometryPanel p)
                        Mesher.WallMesher.Mesh(c, nodes, p);
                    else if (e is Arch a)
                        ArcoMesher.Mesh(c, nodes, a);
                    else if (e is GeometryFrame f)
                        GeometryElementsOperations.GeometryFrameOperations.SetFrameSegments(c, f);
                    else if (e is BarrelVault bv)
                        Mesher.BarrelVaultMesher.Mesh(c, nodes, bv);
                    else if (e is VaultBase v)
                        Mesher.PolygonVaultMesher.Mesh(c, nodes, v);
                    else if (e is Drum drum)
                        Mesher.RevolutionMesher.Mesh(c, nodes, drum);
                    else if (e is Dome dome)
                        Mesher.RevolutionMesher.Mesh(c, nodes, dome);
                    else if (e is Bridge bridge)
                        Mesher.BridgeMesher.Mesh(c, nodes, bridge);
                    e.IsGeometryModified = false;
                }
                RemoveUnusedNodes(c);
                UpdateInterfaces(c);
                UpdateSolidInterfaces(c);
                UpdateRestraints(c);
                UpdateNodeC(c);
                UpdateModelPoints(c);
            }
            finally
            {
                EndTaskEvent?.Invoke();
            }
        }

        static IEnumerable<ComputationalElement> Children(Collections c, Element e)
        {
            return c.Quads.Collection.Values.Cast<ComputationalElement>().Concat(c.Frames.Collection.Values).Concat(c.Truss.Collection.Values).Concat(c.Restraints.Collection.Values)
                .Concat(c.Vertices.Collection.Values).Concat(c.Solids.Collection.Values)
                .Where(x => x.ParentKey == e.Key && x.ParentTypeElement == e.TypeElem);
        }

        static void RemoveChildren(Collections c, Element e)
        {
            foreach (ComputationalElement x in Children(c, e).ToList())
            {
                if (x is Quad) c.Quads.Remove(x.Key);
                else if (x is Frame) c.Frames.Remove(x.Key);
                else if (x is Truss) c.Truss.Remove(x.Key);
                else if (x is Vertex) c.Vertices.Remove(x.Key);
                else if (x is Solid) c.Solids.Remove(x.Key);
                else c.Restraints.Remove(x.Key);
            }
            e.GetQuadKeysList().Clear();
            if (e is GeometryFrame f)
                f.FrameKeys.Clear();
        }

        /// <summary>
        /// Adds a quad of parent on four nodes with their thickness and normal; it takes the
        /// parent's spring.
        /// </summary>
        internal static Quad AddQuad(Collections c, Element parent, int materialKey, Node[] n, float[] t, Vector3[] normal)
        {
            var q = new Quad(parent, materialKey, n.Select(x => x.Key).ToArray(), normal, t);
            q.LayerKey = parent.LayerKey;
            q.KeyGroupObjects = parent.KeyGroupObjects;
            if (parent is GeometryElement g && g.Spring != null)
                q.Spring = (Spring)BaseObject.CopyFrom(g.Spring);
            c.Quads.Insert(q);
            parent.GetQuadKeysList().Add(q.Key);
            return q;
        }

        // Keys of the nodes an element stands on.
        internal static HashSet<int> UsedNodeKeys(Collections c)
        {
            return new HashSet<int>(ModelSelector.AllElements(c).Where(e => !(e is NodeC)).SelectMany(e => e is ComputationalElement x ? x.NodeKeys : e is GeometryElement g ? g.NodeKeys : new int[0]));
        }

        static void RemoveUnusedNodes(Collections c)
        {
            var used = UsedNodeKeys(c);
            foreach (Node n in c.Nodes.Collection.Values.Where(n => !n.IsGeometric && !used.Contains(n.Key)).ToList())
                c.Nodes.Remove(n.Key);
        }

        /// <summary>
        /// An interface on every edge two shells (quads, vertices) share: rows of springs
        /// (DefaultValues.InterfaceNrow) for the normal response of the two faces and the in-plane
        /// sliding, one spring for the out-of-plane sliding, with the stiffness of the first
        /// shell's material (SpringModuli) over the distance between the centroids.
        /// </summary>
        static void UpdateInterfaces(Collections c)
        {
            c.Interfaces.Clear();
            var edges = new Dictionary<Tuple<int, int>, List<Tuple<ComputationalElement, int>>>();
            foreach (ComputationalElement q in c.Quads.Collection.Values.Cast<ComputationalElement>().Concat(c.Vertices.Collection.Values))
            {
                int count = q.NodeKeys.Length;
                for (int i = 0; i < count; i++)
                {
                    EdgeInterfaces(q, i).Clear();
                    int a = q.NodeKeys[i], b = q.NodeKeys[(i + 1) % count];
                    var key = Tuple.Create(Math.Min(a, b), Math.Max(a, b));
                    if (!edges.TryGetValue(key, out var list))
                        edges[key] = list = new List<Tuple<ComputationalElement, int>>();
                    list.Add(Tuple.Create(q, i));
                }
            }
            foreach (var pair in edges.Where(p => p.Value.Count == 2))
            {
                ComputationalElement q1 = pair.Value[0].Item1, q2 = pair.Value[1].Item1;
                int e1 = pair.Value[0].Item2, e2 = pair.Value[1].Item2;
                Vector3 p1 = c.Nodes.Get(pair.Key.Item1).Point, p2 = c.Nodes.Get(pair.Key.Item2).Point;
                float t = (q1.Thickness[e1] + q1.Thickness[(e1 + 1) % q1.NodeKeys.Length] + q2.Thickness[e2] + q2.Thickness[(e2 + 1) % q2.NodeKeys.Length]) / 4;
                int key = Join(c, q1, q2, new[] { pair.Key.Item1, pair.Key.Item2 }, Vector3.Distance(p1, p2) * t, q1.MaterialKey);
                EdgeInterfaces(q1, e1).Add(key);
                EdgeInterfaces(q2, e2).Add(key);
            }
        }

        // Corners of the six faces of a solid (nodes 0-3 below, 4-7 above), each in turn round it.
        static readonly int[][] SolidFaces = { new[] { 0, 1, 2, 3 }, new[] { 4, 5, 6, 7 }, new[] { 0, 1, 5, 4 }, new[] { 1, 2, 6, 5 }, new[] { 2, 3, 7, 6 }, new[] { 3, 0, 4, 7 } };

        /// <summary>
        /// Joins every solid to the elements it touches: an interface across each face it shares
        /// with another solid or a quad (on the face's four nodes, the quad first), and one along
        /// each edge of a quad with no solid on its face that is an edge of the solid (the quad
        /// first, its section shared among the solids on the edge). Their springs are those of
        /// UpdateInterfaces (Join), of the solid's material.
        /// </summary>
        static void UpdateSolidInterfaces(Collections c)
        {
            var faces = new Dictionary<string, List<Tuple<ComputationalElement, int[]>>>();
            var on = c.Solids.Collection.Values.SelectMany(s => s.NodeKeys.Select(k => Tuple.Create(k, s))).ToLookup(x => x.Item1, x => x.Item2);
            foreach (var f in c.Quads.Collection.Values.Where(q => q.NodeKeys.Length == 4).Select(q => Tuple.Create((ComputationalElement)q, q.NodeKeys))
                .Concat(c.Solids.Collection.Values.SelectMany(s => SolidFaces.Select(f => Tuple.Create((ComputationalElement)s, f.Select(j => s.NodeKeys[j]).ToArray())))))
            {
                string key = string.Join(",", f.Item2.OrderBy(k => k));
                if (!faces.TryGetValue(key, out var list))
                    faces[key] = list = new List<Tuple<ComputationalElement, int[]>>();
                list.Add(f);
            }
            var faced = new HashSet<ComputationalElement>();
            foreach (var pair in faces.Values.Where(l => l.Count == 2 && l[1].Item1 is Solid))
            {
                Vector3[] p = pair[0].Item2.Select(k => c.Nodes.Get(k).Point).ToArray();
                faced.Add(pair[0].Item1);
                Join(c, pair[0].Item1, pair[1].Item1, pair[0].Item2, Vector3.Cross(p[2] - p[0], p[3] - p[1]).Length() / 2, pair[1].Item1.MaterialKey);
            }
            foreach (Quad q in c.Quads.Collection.Values.Where(q => !faced.Contains(q)))
                for (int e = 0; e < q.NodeKeys.Length; e++)
                {
                    int a = q.NodeKeys[e], b = q.NodeKeys[(e + 1) % q.NodeKeys.Length];
                    List<Solid> solids = on[a].Intersect(on[b]).ToList();
                    foreach (Solid s in solids)
                        EdgeInterfaces(q, e).Add(Join(c, q, s, new[] { a, b }, ComputationalElementsOperations.ElementTools.Distance(c, a, b) * (q.Thickness[e] + q.Thickness[(e + 1) % q.NodeKeys.Length]) / 2 / solids.Count, s.MaterialKey));
                }
        }

        // An interface of e1 and e2 on nodes, its springs of area over the distance between their
        // centroids, of the material of key material (SpringModuli).
        static int Join(Collections c, ComputationalElement e1, ComputationalElement e2, int[] nodes, double area, int material)
        {
            double d = Math.Max(Vector3.Distance(ComputationalElementsOperations.ElementTools.Centroid(c, e1), ComputationalElementsOperations.ElementTools.Centroid(c, e2)), Matematics.Operations.ToleranceNode);
            var (e, g, m) = SpringModuli(c.Templates.TryGetValue(material, out var tm) ? tm : null);
            int rows = Math.Max(1, DefaultValues.InterfaceNrow);
            var i = new Interface { NodeKeys = nodes, MaterialKey = material, ParentElementKey1 = e1.Key, ParentTypeElement1 = e1.TypeElem, ParentElementKey2 = e2.Key, ParentTypeElement2 = e2.TypeElem };
            for (int r = 0; r < rows; r++)
            {
                double a = area / (2 * rows);
                i.Trasv_1.Add(Transversal(m, e * a / d, a, d));
                i.Trasv_2.Add(Transversal(m, e * a / d, a, d));
                i.Slid.Add(Sliding(m, SpringPurposeEnum.SlidStress, g * 2 * a / d, 2 * a, d, m?.CohesionSlidingVert ?? 0, m?.FrictionRatioSlidingVert ?? 0));
            }
            i.SlidOutPlan.Add(Sliding(m, SpringPurposeEnum.SlidOutOfPlanStress, g * area / d, area, d, m?.CohesionSlidingHor ?? 0, m?.FrictionRatioSlidingHor ?? 0));
            return c.Interfaces.Insert(i);
        }

        static List<int> EdgeInterfaces(ComputationalElement e, int edge)
        {
            return e is Quad q ? q.Interfaces[edge] : ((Vertex)e).Interfaces[edge];
        }

        /// <summary>
        /// What the springs joining shells of material m take: elastic and shear moduli e, g and
        /// the masonry whose strengths, cohesion and friction limit them. A masonry: its vertical
        /// moduli (g = e / 2.5 without GsVer) and itself; steel (Poisson's ratio 0.3) or an
        /// elastic material: its moduli and no limits (null); a soil (fill): its E, g = E / 2.5
        /// and its cohesion and friction tan Phi; any other: none.
        /// </summary>
        internal static (double e, double g, MasonryMaterial limits) SpringModuli(Objects.Template.TemplateBase m)
        {
            if (m is MasonryMaterial masonry)
                return (masonry.Ever, masonry.GsVer > 0 ? masonry.GsVer : masonry.Ever / 2.5, masonry);
            if (m is SteelMaterial steel)
                return (steel.E, steel.E / 2.6, null);
            if (m is GeotecnicalMaterial fill)
                return (fill.E, fill.E / 2.5, new MasonryMaterial { CohesionSlidingVert = fill.Cohesion, CohesionSlidingHor = fill.Cohesion,
                    FrictionRatioSlidingVert = Math.Tan(fill.PhiRad), FrictionRatioSlidingHor = Math.Tan(fill.PhiRad) });
            return m is ElasticMaterial elastic ? (elastic.E, elastic.G, null) : (0, 0, null);
        }

        // Normal spring of area a: elastic up to the tensile and compressive strength of the masonry (elastic without one).
        static Spring Transversal(MasonryMaterial m, double k, double a, double d)
        {
            return new SpringHysteretic { SpringPurpose = SpringPurposeEnum.AxialForceStress, K = k, Area = a, Length = d, Fy = new[] { (m?.FtmVer ?? 0) * a, (m?.FmVer ?? 0) * a } };
        }

        // Sliding spring of area a: Coulomb friction of the masonry (cohesion, friction ratio), elastic without one.
        static Spring Sliding(MasonryMaterial m, SpringPurposeEnum purpose, double k, double a, double d, double cohesion, double friction)
        {
            return m == null ? new Spring { SpringPurpose = purpose, K = k, Area = a, Length = d }
                : new SpringCoulomb02 { SpringPurpose = purpose, K = k, Area = a, Length = d, Cohesion = cohesion, Friction = friction };
        }

        /// <summary>
        /// A line restraint on every quad edge lying on a geometric line restraint, or on the edge
        /// of its panel nearest to it (a line drawn on the panel's face), with the restrained DOFs
        /// its restraints had (all, for a new one).
        /// </summary>
        static void UpdateRestraints(Collections c)
        {
            var old = c.Restraints.Collection.Values.Where(r => r.ParentTypeElement == ElementTypeEnum.GeometryLineRestraint).ToList();
            foreach (Restraint r in old)
                c.Restraints.Remove(r.Key);
            foreach (GeometryLineRestraint glr in c.GeometryLineRestraints.Collection.Values)
            {
                Vector3 a = c.Nodes.Get(glr.NodeKeys[0]).Point, b = c.Nodes.Get(glr.NodeKeys[1]).Point;
                if (c.TryGetElement(glr.ParentKey, glr.ParentTypeElement) is GeometryPanel panel)
                {
                    Vector3[] p = panel.NodeKeys.Select(k => c.Nodes.Get(k).Point).ToArray();
                    int e = Enumerable.Range(0, p.Length).OrderBy(i => Vector3.Distance(p[i] + p[(i + 1) % p.Length], a + b)).First();
                    a = p[e];
                    b = p[(e + 1) % p.Length];
                }
                // An edited set of DOFs first: the restraints of one line share it.
                bool[] dofs = old.Where(r => r.ParentKey == glr.Key).Select(r => r.Restrained).OrderBy(d => d.All(x => x)).FirstOrDefault();
                var done = new HashSet<Tuple<int, int>>();
                foreach (ComputationalElement q in c.Quads.Collection.Values.Cast<ComputationalElement>().Concat(c.Vertices.Collection.Values))
                {
                    for (int i = 0; i < q.NodeKeys.Length; i++)
                    {
                        int k1 = q.NodeKeys[i], k2 = q.NodeKeys[(i + 1) % q.NodeKeys.Length];
                        if (OnSegment(c.Nodes.Get(k1).Point, a, b) && OnSegment(c.Nodes.Get(k2).Point, a, b) && done.Add(Tuple.Create(Math.Min(k1, k2), Math.Max(k1, k2))))
                            AddRestraint(c, glr, new[] { k1, k2 }, glr.MaterialKey).Restrained = (bool[])(dofs ?? new[] { true, true, true, true, true, true }).Clone();
                    }
                }
            }
        }

        internal static Restraint AddRestraint(Collections c, Element parent, int[] nodeKeys, int materialKey)
        {
            var r = new Restraint { Type = TypeRestraintEnum.line, NodeKeys = nodeKeys, MaterialKey = materialKey, ParentKey = parent.Key, ParentTypeElement = parent.TypeElem,
                KeyGroupObjects = parent.KeyGroupObjects, LayerKey = parent.LayerKey, Restrained = Enumerable.Repeat(true, 6).ToArray() };
            c.Restraints.Insert(r);
            return r;
        }

        public static bool OnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            float tol = Matematics.Operations.ToleranceNode;
            Vector3 ab = b - a;
            float t = Vector3.Dot(p - a, ab) / ab.LengthSquared();
            return t >= -tol && t <= 1 + tol && Vector3.Distance(a + ab * t, p) <= tol;
        }

        /// <summary>
        /// A computational node on every node of a frame, fibre or truss; those already there keep
        /// their restraints.
        /// </summary>
        static void UpdateNodeC(Collections c)
        {
            ComputationalElementsOperations.NodeCOperations.CheckNodeCDefinition(c);
            // A support drawn on a node restrains the computational node there.
            foreach (GeometryPointRestraint r in c.GeometryPointRestraints.Collection.Values)
                if (c.NodeC.Get(r.NodeKeys[0]) is NodeC node)
                    for (int j = 0; j < 6; j++)
                        node.Restrained[j] |= r.Restrained[j];
        }

        /// <summary>
        /// A model with nodes and no model point gets one on its highest node nearest the plan
        /// centre (the control point of a capacity curve). Every model point lies on the mesh node
        /// nearest it, on the element that carries that node's displacement (its computational
        /// node, or the first rigid element on it); a model without such nodes has none.
        /// </summary>
        static void UpdateModelPoints(Collections c)
        {
            var carrier = new Dictionary<int, ComputationalElement>();
            foreach (ComputationalElement e in c.NodeC.Collection.Values.Cast<ComputationalElement>().Concat(c.Quads.Collection.Values).Concat(c.Vertices.Collection.Values).Concat(c.Solids.Collection.Values))
                foreach (int k in e is NodeC ? new[] { e.Key } : e.NodeKeys)
                    if (!carrier.ContainsKey(k) && c.Nodes.ContainsKey(k))
                        carrier[k] = e;
            if (carrier.Count == 0)
            {
                c.ModelPoints.Clear();
                return;
            }
            Func<int, Vector3> at = k => c.Nodes.Get(k).Point;
            if (c.ModelPoints.Count == 0)
            {
                float top = carrier.Keys.Max(k => at(k).Z);
                ModelDrawer.GetBoundingBox(c, out Vector3 min, out Vector3 max);
                Vector3 centre = (min + max) / 2;
                int node = carrier.Keys.Where(k => at(k).Z >= top - Matematics.Operations.ToleranceNode).OrderBy(k => new Vector2(at(k).X - centre.X, at(k).Y - centre.Y).Length()).First();
                c.ModelPoints.Insert(new Objects.Analyses.ModelPoint { Point = at(node) });
            }
            foreach (Objects.Analyses.ModelPoint mp in c.ModelPoints.Collection.Values)
            {
                int node = carrier.Keys.OrderBy(k => Vector3.Distance(at(k), mp.Point)).First();
                mp.Point = at(node);
                mp.ElementKey = carrier[node].Key;
                mp.ElementType = carrier[node].TypeElem;
            }
        }
    }

    /// <summary>
    /// Nodes of a model found by position: the node within the node tolerance of a point, or a
    /// new mesh node there.
    /// </summary>
    internal class NodeFinder
    {
        readonly Collections _c;
        readonly Dictionary<Tuple<long, long, long>, List<Node>> _cells = new Dictionary<Tuple<long, long, long>, List<Node>>();
        readonly float _size;

        internal NodeFinder(Collections c)
        {
            _c = c;
            _size = Math.Max(Matematics.Operations.ToleranceNode, 1e-6f) * 2;
            foreach (Node n in c.Nodes.Collection.Values)
                Cell(n.Point).Add(n);
        }

        List<Node> Cell(Vector3 p)
        {
            return Cell((long)Math.Floor(p.X / _size), (long)Math.Floor(p.Y / _size), (long)Math.Floor(p.Z / _size));
        }

        List<Node> Cell(long x, long y, long z)
        {
            var key = Tuple.Create(x, y, z);
            if (!_cells.TryGetValue(key, out var list))
                _cells[key] = list = new List<Node>();
            return list;
        }

        internal Node Get(Vector3 p, int layerKey)
        {
            float tol = Matematics.Operations.ToleranceNode;
            long cx = (long)Math.Floor(p.X / _size), cy = (long)Math.Floor(p.Y / _size), cz = (long)Math.Floor(p.Z / _size);
            for (int dx = -1; dx <= 1; dx++)
                for (int dy = -1; dy <= 1; dy++)
                    for (int dz = -1; dz <= 1; dz++)
                    {
                        Node found = Cell(cx + dx, cy + dy, cz + dz).FirstOrDefault(n => Vector3.Distance(n.Point, p) <= tol);
                        if (found != null)
                            return found;
                    }
            var node = new Node("", p) { LayerKey = layerKey };
            _c.Nodes.Insert(node);
            Cell(p).Add(node);
            return node;
        }
    }
}
