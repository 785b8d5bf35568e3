using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using ModelLibrary;
using Objects;
using Objects.Object;
using UtilityLibrary.Tipi;

namespace ModelManagement.Mesher
{
    /// <summary>
    /// Pieces the vault, dome and drum meshes share: grids of quads, line restraints along a row
    /// of nodes, walls (piers) under a row of nodes.
    /// </summary>
    static class MeshTools
    {
        /// <summary>
        /// Quads of parent on the grid of nodes [i, j] (i along, j across), with the thickness and
        /// normal of each node.
        /// </summary>
        internal static void Quads(Collections c, Element parent, int materialKey, Node[,] grid, float[,] t, Vector3[,] n)
        {
            for (int i = 0; i < grid.GetLength(0) - 1; i++)
                for (int j = 0; j < grid.GetLength(1) - 1; j++)
                    ModelMesher.AddQuad(c, parent, materialKey, new[] { grid[i, j], grid[i + 1, j], grid[i + 1, j + 1], grid[i, j + 1] },
                        new[] { t[i, j], t[i + 1, j], t[i + 1, j + 1], t[i, j + 1] }, new[] { n[i, j], n[i + 1, j], n[i + 1, j + 1], n[i, j + 1] });
        }

        /// <summary>
        /// A line restraint of parent on every segment of the row of nodes, in group.
        /// </summary>
        internal static void Restrain(Collections c, Element parent, IList<Node> row, int materialKey, int group)
        {
            for (int k = 0; k < row.Count - 1; k++)
                ModelMesher.AddRestraint(c, parent, new[] { row[k].Key, row[k + 1].Key }, materialKey).KeyGroupObjects = group;
        }

        /// <summary>
        /// Wall of parent under the row of nodes top, each node depth(point) above the wall's
        /// base, in the vertical plane through the row; its thickness goes from tBottom to tTop,
        /// its base is restrained in group. Nothing when the wall has no height.
        /// </summary>
        internal static void Pier(Collections c, NodeFinder nodes, Element parent, int materialKey, IList<Node> top, Func<Vector3, float> depth, float tBottom, float tTop, float size, int layer, int group)
        {
            float height = top.Max(x => depth(x.Point));
            if (top.Count < 2 || top.Any(x => depth(x.Point) <= UtilityLibrary.Matematics.Operations.ToleranceNode))
                return;
            int nz = WallMesher.Divisions(height, size, 1);
            var grid = new Node[top.Count, nz + 1];
            var t = new float[top.Count, nz + 1];
            var n = new Vector3[top.Count, nz + 1];
            Vector3 along = top[top.Count - 1].Point - top[0].Point;
            Vector3 normal = Vector3.Cross(Vector3.UnitZ, along);
            normal = normal.LengthSquared() > 0 ? Vector3.Normalize(normal) : Vector3.UnitX;
            for (int i = 0; i < top.Count; i++)
            {
                float h = depth(top[i].Point);
                for (int k = 0; k <= nz; k++)
                {
                    float s = (float)k / nz;
                    grid[i, k] = k == nz ? top[i] : nodes.Get(top[i].Point - Vector3.UnitZ * h * (1 - s), layer);
                    t[i, k] = tBottom + (tTop - tBottom) * s;
                    n[i, k] = normal;
                }
            }
            Quads(c, parent, materialKey, grid, t, n);
            Restrain(c, parent, Enumerable.Range(0, top.Count).Select(i => grid[i, 0]).ToList(), materialKey, group);
        }

        /// <summary>
        /// Unit normal of the surface point(u, v) at (u, v), by central differences, turned
        /// upwards.
        /// </summary>
        internal static Vector3 Normal(Func<float, float, Vector3> point, float u, float v)
        {
            const float d = 1e-3f;
            Vector3 du = point(Math.Min(1, u + d), v) - point(Math.Max(0, u - d), v);
            Vector3 dv = point(u, Math.Min(1, v + d)) - point(u, Math.Max(0, v - d));
            Vector3 n = Vector3.Cross(du, dv);
            if (n.LengthSquared() <= 0)
                return Vector3.UnitZ;
            n = Vector3.Normalize(n);
            return n.Z < 0 ? -n : n;
        }

        /// <summary>
        /// Point (u, w) of the quadrilateral p: u from side 0-3 to side 1-2, w from side 0-1 to 3-2.
        /// </summary>
        internal static Vector3 Bilinear(Vector3[] p, float u, float w)
        {
            return p[0] * ((1 - u) * (1 - w)) + p[1] * (u * (1 - w)) + p[2] * (u * w) + p[3] * ((1 - u) * w);
        }

        internal static float Shape(float t)
        {
            float s = 2 * t - 1;
            return (float)Math.Sqrt(Math.Max(0, 1 - s * s));
        }
    }

    /// <summary>
    /// Mesh of the barrel vaults: the plan quadrilateral is divided bilinearly, u across the span
    /// from the springing line 1-4 to 2-3, v along it; the mid-surface rises Freccia1 (at side
    /// 1-2) to Freccia2 (at side 4-3) over the springings, with a half-ellipse section (springing
    /// angles of 90°) or a circular segment; at least QuadNumMin2 quads across and QuadNumMin1
    /// along, no longer than QuadLengthMax. Piers hang under the springings that have them; the
    /// springings without pier and marked restrained are restrained, in thrust groups 0 and 1.
    /// </summary>
    public static class BarrelVaultMesher
    {
        internal static void Mesh(Collections c, NodeFinder nodes, BarrelVault v)
        {
            Vector3[] p = v.NodeKeys.Select(k => c.Nodes.Get(k).Point).ToArray();
            Func<float, float, Vector3> plan = (u, w) => MeshTools.Bilinear(p, u, w);
            Func<float, float, float> rise = (u, w) =>
            {
                float f = v.Freccia1 + (v.Freccia2 - v.Freccia1) * w;
                if (f <= 0)
                    return 0;
                if (v.Alfa1 >= 90 && v.Alfa2 >= 90)
                    return f * MeshTools.Shape(u);
                float chord = Vector3.Distance(plan(0, w), plan(1, w));
                double r = (chord * chord / 4 + f * f) / (2 * f), x = chord * (u - 0.5);
                return (float)(Math.Sqrt(Math.Max(0, r * r - x * x)) - (r - f));
            };
            Func<float, float, Vector3> point = (u, w) => plan(u, w) + Vector3.UnitZ * rise(u, w);
            float f0 = Math.Max(v.Freccia1, v.Freccia2);
            float span = Math.Max(Vector3.Distance(p[0], p[1]), Vector3.Distance(p[3], p[2]));
            float arc = UtilityLibrary.Matematics.Operations.LArcoEllisse(0, (float)Math.PI, span / 2, f0);
            float size = v.QuadLengthMax > 0 ? v.QuadLengthMax : VaultMesher.QuadLengthMax;
            int nu = WallMesher.Divisions(arc, size, Math.Max(2, v.QuadNumMin2));
            int nv = WallMesher.Divisions(Math.Max(Vector3.Distance(p[0], p[3]), Vector3.Distance(p[1], p[2])), size, Math.Max(1, v.QuadNumMin1));
            int layer = c.Layers.getLayerKey(LayerSetting.Vault) ?? v.LayerKey;
            var grid = new Node[nu + 1, nv + 1];
            var t = new float[nu + 1, nv + 1];
            var n = new Vector3[nu + 1, nv + 1];
            for (int i = 0; i <= nu; i++)
            {
                float u = (float)i / nu;
                for (int j = 0; j <= nv; j++)
                {
                    float w = (float)j / nv;
                    grid[i, j] = nodes.Get(point(u, w), layer);
                    t[i, j] = v.GetThickness(1 - Math.Abs(2 * u - 1));
                    n[i, j] = MeshTools.Normal(point, u, w);
                }
            }
            MeshTools.Quads(c, v, v.MaterialKey, grid, t, n);
            var left = Enumerable.Range(0, nv + 1).Select(j => grid[0, j]).ToList();
            var right = Enumerable.Range(0, nv + 1).Select(j => grid[nu, j]).ToList();
            int panel = c.Layers.getLayerKey(LayerSetting.Panel) ?? layer;
            if (v.HasPierLeft)
                MeshTools.Pier(c, nodes, v, v.MaterialKey, left, x => v.PierLeftH, v.PierLeftTbot, v.PierLeftTtop, size, panel, v.GroupObjectsKeys[0]);
            else if (v.IsRestrainedLeft)
                MeshTools.Restrain(c, v, left, v.MaterialKey, v.GroupObjectsKeys[0]);
            if (v.HasPierRight)
                MeshTools.Pier(c, nodes, v, v.MaterialKey, right, x => v.PierRightH, v.PierRightTbot, v.PierRightTtop, size, panel, v.GroupObjectsKeys[1]);
            else if (v.IsRestrainedRight)
                MeshTools.Restrain(c, v, right, v.MaterialKey, v.GroupObjectsKeys[1]);
        }
    }

    /// <summary>
    /// Mesh of the vaults on a plan polygon (cross, cloister, specchio, domical): one web per
    /// side, the triangle between the side and the centre of the plan, divided into three
    /// quadrilaterals (by the side midpoints and the centroid) and each into m × m quads, m such
    /// that no quad side is longer than QuadLengthMax. The height over the springings at a plan
    /// point of web k with barycentric weight c of the centre and s along the side: a cloister
    /// web rises F sqrt(1 - (1 - c)²) from its side (a specchio web reaches F dR before the
    /// centre, flat beyond); a cross web is the barrel across its side, F_k sqrt(1 - (2t - 1)²)
    /// with t = (1 - c) s + c / 2. The vault springs PiedrittiH above its nodes on piers under the
    /// sides, or is restrained along the sides marked restrained, in the side's thrust group.
    /// </summary>
    public static class PolygonVaultMesher
    {
        internal static void Mesh(Collections c, NodeFinder nodes, VaultBase v)
        {
            Vector3[] p = v.NodeKeys.Select(k => c.Nodes.Get(k).Point).ToArray();
            int sides = p.Length;
            float lift = v.HasPiedritti ? v.PiedrittiH : 0;
            Vector3 centre = p.Aggregate(Vector3.Zero, (a, b) => a + b) / sides;
            float baseZ = centre.Z;
            float size = v.QuadLengthMax > 0 ? v.QuadLengthMax : VaultMesher.QuadLengthMax;
            float longest = Enumerable.Range(0, sides).Max(k => Math.Max(Vector3.Distance(p[k], p[(k + 1) % sides]), Vector3.Distance(p[k], centre))) / 2;
            int m = WallMesher.Divisions(longest, size, Math.Max(1, Math.Max(v.QuadNumMin1, v.QuadNumMin2) / 2));
            int layer = c.Layers.getLayerKey(LayerSetting.Vault) ?? v.LayerKey;
            int panel = c.Layers.getLayerKey(LayerSetting.Panel) ?? layer;
            for (int k = 0; k < sides; k++)
            {
                Vector3 a = p[k], b = p[(k + 1) % sides];
                int side = k;
                Func<Vector3, float> height = x => Height(v, side, a, b, centre, x);
                Vector3 g = (a + b + centre) / 3, mab = (a + b) / 2, mbc = (b + centre) / 2, mca = (centre + a) / 2;
                Vector3[][] parts = { new[] { a, mab, g, mca }, new[] { mab, b, mbc, g }, new[] { g, mbc, centre, mca } };
                var springing = new List<Node>();
                foreach (Vector3[] q in parts)
                {
                    Func<float, float, Vector3> plan = (u, w) => MeshTools.Bilinear(q, u, w);
                    Func<float, float, Vector3> point = (u, w) => { Vector3 x = plan(u, w); return x + Vector3.UnitZ * (lift + height(x)); };
                    var grid = new Node[m + 1, m + 1];
                    var t = new float[m + 1, m + 1];
                    var n = new Vector3[m + 1, m + 1];
                    for (int i = 0; i <= m; i++)
                    {
                        for (int j = 0; j <= m; j++)
                        {
                            float u = (float)i / m, w = (float)j / m;
                            Vector3 x = plan(u, w);
                            grid[i, j] = nodes.Get(point(u, w), layer);
                            t[i, j] = v.GetThickness(v.Freccia > 0 ? height(x) / v.Freccia : 0);
                            n[i, j] = MeshTools.Normal(point, u, w);
                        }
                    }
                    MeshTools.Quads(c, v, v.MaterialKey, grid, t, n);
                    if (q != parts[2])
                        springing.AddRange(Enumerable.Range(0, m + 1).Select(i => grid[i, 0]).Where(x => !springing.Contains(x)));
                }
                int group = v.GroupObjectsKeys[k % v.GroupObjectsKeys.Length];
                int material = v is CloisterVault cv && cv.MaterialVaultKey >= 0 ? cv.MaterialVaultKey : v.MaterialKey;
                if (v.HasPiedritti)
                    MeshTools.Pier(c, nodes, v, material, springing, x => x.Z - baseZ, v.PiedrittiT, v.PiedrittiT, size, panel, group);
                else if (v is CrossVault cross ? cross.ArcoIsRestrained[k % 4] : v.IsRestrained[k % v.IsRestrained.Length])
                    MeshTools.Restrain(c, v, springing, material, group);
            }
        }

        // Height over the springings of the plan point x of web side (a, b, centre).
        static float Height(VaultBase v, int side, Vector3 a, Vector3 b, Vector3 centre, Vector3 x)
        {
            Vector2 A = new Vector2(a.X, a.Y), B = new Vector2(b.X, b.Y), C = new Vector2(centre.X, centre.Y), X = new Vector2(x.X, x.Y);
            float det = (B.X - A.X) * (C.Y - A.Y) - (C.X - A.X) * (B.Y - A.Y);
            if (Math.Abs(det) < 1e-9f)
                return 0;
            float wb = ((X.X - A.X) * (C.Y - A.Y) - (C.X - A.X) * (X.Y - A.Y)) / det;
            float wc = ((B.X - A.X) * (X.Y - A.Y) - (X.X - A.X) * (B.Y - A.Y)) / det;
            wc = Math.Max(0, Math.Min(1, wc));
            float wa = 1 - wb - wc;
            if (v is CrossVault cross)
            {
                float s = wa + wb > 1e-6f ? wb / (wa + wb) : 0.5f;
                return cross.GetFrecciaSide(side) * MeshTools.Shape((1 - wc) * s + wc / 2);
            }
            float r = wc;
            if (v is SpecchioVault sp && sp.dR > 0)
            {
                float h = Vector2.Distance(C, A + Vector2.Dot(C - A, B - A) / (B - A).LengthSquared() * (B - A));
                float limit = Math.Max(0.05f, 1 - sp.dR / Math.Max(h, 1e-6f));
                r = Math.Min(1, wc / limit);
            }
            return v.Freccia * (float)Math.Sqrt(Math.Max(0, 1 - (1 - r) * (1 - r)));
        }
    }

    /// <summary>
    /// Mesh of the domes and drums. A dome is the ellipsoid (Ray1 cos p cos t, Ray2 cos p sin t,
    /// Ray3 sin p) over its base centre, from the base (p = 0) up to Zsup: open there when Zsup
    /// is below the crown, else closed by a fan of quads (and one triangle when the ring has an
    /// odd number of nodes) round the crown. A drum is the elliptic cylinder (Ray1 cos t, Ray2
    /// sin t) between its two nodes, without the quads inside its openings. Around, the
    /// parameters t of Angles (degrees) or at least QuadNumMinHorizontal equal parts; up, at
    /// least QuadNumMinVertical parts, the quads no longer than QuadLengthMax; the thickness goes
    /// linearly from bottom to top; a base marked restrained is restrained.
    /// </summary>
    public static class RevolutionMesher
    {
        static List<float> Around(List<float> angles, float first, float last, float ray1, float ray2, float size, int min)
        {
            if (angles != null && angles.Count >= 2)
                return angles.Select(a => a * (float)Math.PI / 180).OrderBy(a => a).Distinct().ToList();
            float t1 = first * (float)Math.PI / 180, t2 = last * (float)Math.PI / 180;
            int n = WallMesher.Divisions(UtilityLibrary.Matematics.Operations.LArcoEllisse(t1, t2, ray1, ray2), size, Math.Max(3, min));
            return Enumerable.Range(0, n + 1).Select(i => t1 + (t2 - t1) * i / n).ToList();
        }

        static bool Closed(List<float> t)
        {
            return Math.Abs(t[t.Count - 1] - t[0] - 2 * Math.PI) < 1e-4;
        }

        internal static void Mesh(Collections c, NodeFinder nodes, Dome d)
        {
            Vector3 o = c.Nodes.Get(d.NodeKeys[0]).Point;
            float size = d.QuadLengthMax > 0 ? d.QuadLengthMax : DomeMesher.QuadLengthMax;
            bool open = d.Ray3 > 0 && d.Zsup < d.Ray3;
            float pMax = open ? (float)Math.Asin(d.Zsup / d.Ray3) : (float)Math.PI / 2;
            List<float> t = Around(d.Angles, 0, 360, d.Ray1, d.Ray2, size, d.QuadNumMinHorizontal);
            if (Closed(t))
                t.RemoveAt(t.Count - 1);
            float meridian = (float)(pMax * Math.Sqrt((Math.Pow(Math.Max(d.Ray1, d.Ray2), 2) + d.Ray3 * d.Ray3) / 2));
            int nv = WallMesher.Divisions(meridian, size, Math.Max(1, d.QuadNumMinVertical));
            int rings = open ? nv : nv - 1;
            int layer = c.Layers.getLayerKey(LayerSetting.Vault) ?? d.LayerKey;
            int nt = t.Count;
            var grid = new Node[rings + 1, nt + 1];
            var th = new float[rings + 1, nt + 1];
            var n = new Vector3[rings + 1, nt + 1];
            for (int i = 0; i <= rings; i++)
            {
                float phi = pMax * i / nv;
                for (int j = 0; j <= nt; j++)
                {
                    float a = t[j % nt];
                    var local = new Vector3(d.Ray1 * (float)(Math.Cos(phi) * Math.Cos(a)), d.Ray2 * (float)(Math.Cos(phi) * Math.Sin(a)), d.Ray3 * (float)Math.Sin(phi));
                    grid[i, j] = j == nt ? grid[i, 0] : nodes.Get(o + local, layer);
                    th[i, j] = d.ThicknessBottom + (d.ThicknessTop - d.ThicknessBottom) * i / nv;
                    n[i, j] = Vector3.Normalize(new Vector3(local.X / (d.Ray1 * d.Ray1), local.Y / (d.Ray2 * d.Ray2), local.Z / Math.Max(1e-6f, d.Ray3 * d.Ray3)));
                }
            }
            MeshTools.Quads(c, d, d.MaterialKey, grid, th, n);
            if (!open)
            {
                Node apex = nodes.Get(o + Vector3.UnitZ * d.Ray3, layer);
                int k = 0;
                for (; k + 2 <= nt; k += 2)
                {
                    int j2 = (k + 2) % nt;
                    ModelMesher.AddQuad(c, d, d.MaterialKey, new[] { apex, grid[rings, k], grid[rings, k + 1], grid[rings, j2] },
                        new[] { d.ThicknessTop, th[rings, k], th[rings, k + 1], th[rings, j2] }, new[] { Vector3.UnitZ, n[rings, k], n[rings, k + 1], n[rings, j2] });
                }
                if (k < nt)
                {
                    var tri = new Vertex(d, d.MaterialKey, new[] { apex.Key, grid[rings, k].Key, grid[rings, 0].Key }, new[] { Vector3.UnitZ, n[rings, k], n[rings, 0] }, new[] { d.ThicknessTop, th[rings, k], th[rings, 0] });
                    tri.LayerKey = d.LayerKey;
                    c.Vertices.Insert(tri);
                }
            }
            if (d.IsBaseRestrained)
                MeshTools.Restrain(c, d, Enumerable.Range(0, nt + 1).Select(j => grid[0, j]).ToList(), d.MaterialKey, d.KeyGroupObjects);
        }

        internal static void Mesh(Collections c, NodeFinder nodes, Drum d)
        {
            Vector3 o = c.Nodes.Get(d.NodeKey1).Point;
            float h = c.Nodes.Get(d.NodeKey2).Point.Z - o.Z;
            if (h <= 0)
                return;
            float size = d.QuadLengthMax > 0 ? d.QuadLengthMax : DrumMesher.QuadLengthMax;
            List<float> t = Around(d.Angles, d.AngleFirst, d.AngleLast, d.Ray1, d.Ray2, size, d.QuadNumMinHorizontal);
            List<Opening> openings = d.OpeningKeys.Select(k => c.Openings.Get(k)).Where(x => x != null).ToList();
            int nz = WallMesher.Divisions(h, size, Math.Max(1, d.QuadNumMinVertical));
            var levels = Enumerable.Range(0, nz + 1).Select(i => h * i / nz)
                .Concat(openings.SelectMany(x => new[] { x.Zbottom, x.Ztop })).Where(z => z > 0 && z < h).Concat(new[] { 0f, h })
                .Select(z => (float)Math.Round(z, 6)).Distinct().OrderBy(z => z).ToList();
            int layer = c.Layers.getLayerKey(LayerSetting.Panel) ?? d.LayerKey;
            var grid = new Node[levels.Count, t.Count];
            var th = new float[levels.Count, t.Count];
            var n = new Vector3[levels.Count, t.Count];
            bool closed = Closed(t);
            for (int i = 0; i < levels.Count; i++)
            {
                for (int j = 0; j < t.Count; j++)
                {
                    float a = t[j];
                    grid[i, j] = closed && j == t.Count - 1 ? grid[i, 0] : nodes.Get(o + new Vector3(d.Ray1 * (float)Math.Cos(a), d.Ray2 * (float)Math.Sin(a), levels[i]), layer);
                    th[i, j] = d.ThicknessBottom + (d.ThicknessTop - d.ThicknessBottom) * levels[i] / h;
                    n[i, j] = Vector3.Normalize(new Vector3((float)Math.Cos(a) / d.Ray1, (float)Math.Sin(a) / d.Ray2, 0));
                }
            }
            for (int i = 0; i < levels.Count - 1; i++)
            {
                for (int j = 0; j < t.Count - 1; j++)
                {
                    double tm = (t[j] + t[j + 1]) / 2;
                    double polar = Math.Atan2(d.Ray2 * Math.Sin(tm), d.Ray1 * Math.Cos(tm)) * 180 / Math.PI;
                    polar = (polar % 360 + 360) % 360;
                    float zm = (levels[i] + levels[i + 1]) / 2;
                    if (openings.Any(x => polar > x.Alfa1 && polar < x.Alfa2 && zm > x.Zbottom && zm < x.Ztop))
                        continue;
                    ModelMesher.AddQuad(c, d, d.MaterialKey, new[] { grid[i, j], grid[i, j + 1], grid[i + 1, j + 1], grid[i + 1, j] },
                        new[] { th[i, j], th[i, j + 1], th[i + 1, j + 1], th[i + 1, j] }, new[] { n[i, j], n[i, j + 1], n[i + 1, j + 1], n[i + 1, j] });
                }
            }
            if (d.IsBaseRestrained)
                MeshTools.Restrain(c, d, Enumerable.Range(0, t.Count).Select(j => grid[0, j]).ToList(), d.MaterialKey, d.KeyGroupObjects);
        }
    }
}
