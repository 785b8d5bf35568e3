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
    /// Mesh of the masonry wall panels: each four-node panel is divided into quads no longer
    /// than QuadLengthMax (the new panels take this size), bilinearly between its corners.
    /// a and PendenzaMax are the tolerances of the wall meshes set in the options.
    /// </summary>
    public static class WallMesher
    {
        public static float QuadLengthMax = 0.5f;
        public static float a = 0.01f;
        public static float PendenzaMax = 0.1f;

        /// <summary>
        /// Divides the panel: nx divisions along the base (node 0 to 1) and ny up the sides
        /// (node 0 to 3), each side no longer than the panel's QuadLengthMax; the thickness goes
        /// linearly from Thickness1 at the first side to Thickness2 at the second, the nodal
        /// normals are the panel's e3.
        /// </summary>
        internal static void Mesh(Collections c, NodeFinder nodes, GeometryPanel p)
        {
            if (p.NodeKeys.Length != 4)
                return;
            Vector3[] v = p.NodeKeys.Select(k => c.Nodes.Get(k).Point).ToArray();
            float size = p.QuadLengthMax > 0 ? p.QuadLengthMax : QuadLengthMax;
            int nx = Divisions(Math.Max(Vector3.Distance(v[0], v[1]), Vector3.Distance(v[3], v[2])), size, 1);
            int ny = Divisions(Math.Max(Vector3.Distance(v[0], v[3]), Vector3.Distance(v[1], v[2])), size, 1);
            Vector3 normal = Vector3.Cross(v[1] - v[0], v[3] - v[0]);
            normal = normal.LengthSquared() > 0 ? Vector3.Normalize(normal) : p.ReferenceSystem.e3;
            int layer = c.Layers.getLayerKey(LayerSetting.Panel) ?? p.LayerKey;
            var grid = new Node[nx + 1, ny + 1];
            for (int i = 0; i <= nx; i++)
            {
                for (int j = 0; j <= ny; j++)
                {
                    float u = (float)i / nx, w = (float)j / ny;
                    Vector3 point = v[0] * ((1 - u) * (1 - w)) + v[1] * (u * (1 - w)) + v[2] * (u * w) + v[3] * ((1 - u) * w);
                    grid[i, j] = nodes.Get(point, layer);
                }
            }
            for (int i = 0; i < nx; i++)
            {
                float t1 = p.Thickness1 + (p.Thickness2 - p.Thickness1) * i / nx, t2 = p.Thickness1 + (p.Thickness2 - p.Thickness1) * (i + 1) / nx;
                for (int j = 0; j < ny; j++)
                {
                    ModelMesher.AddQuad(c, p, p.MaterialKey, new[] { grid[i, j], grid[i + 1, j], grid[i + 1, j + 1], grid[i, j + 1] },
                        new[] { t1, t2, t2, t1 }, Enumerable.Repeat(normal, 4).ToArray());
                }
            }
        }

        /// <summary>
        /// Number of parts of a length no longer than size, at least min.
        /// </summary>
        internal static int Divisions(float length, float size, int min)
        {
            return Math.Max(min, size > 0 ? (int)Math.Ceiling(length / size - 1e-4) : 1);
        }
    }

    /// <summary>
    /// Mesh sizes of the vaults: quads no longer than QuadLengthMax, at least QuadNumMin1 along
    /// the first direction and QuadNumMin2 along the second.
    /// </summary>
    public static class VaultMesher
    {
        public static float QuadLengthMax = 0.5f;
        public static int QuadNumMin1 = 4;
        public static int QuadNumMin2 = 10;

        /// <summary>
        /// Meshes a vault (mid-surface, nodes in order round the plan, rises along its e3):
        /// barrel vaults along their axis (node 0 to 3) with the elliptic section of each end
        /// (segmental when the springing angle is below 90°); on four nodes, cross vaults as the
        /// upper envelope of the barrels spanning the two directions (the side arches with their
        /// rises, the crown raised to its rise), cloister vaults as the lower one (flat within dR
        /// of the centre lines for the vaults "a specchio"); domical vaults as webs from each side
        /// of their plan to the crown. The thickness follows the height; the springings of the
        /// restrained sides get line restraints in the side's thrust group (cross vaults: point
        /// restraints at the first corner of each restrained side).
        /// </summary>
        internal static void Mesh(Collections c, NodeFinder nodes, GeometryElement vault)
        {
            Vector3[] p = vault.NodeKeys.Select(k => c.Nodes.Get(k)?.Point ?? Vector3.Zero).ToArray();
            Vector3 up = vault.ReferenceSystem.e3;
            int layer = c.Layers.getLayerKey(LayerSetting.Vault) ?? vault.LayerKey;
            if (vault is BarrelVault b)
            {
                double t1 = (90 - Math.Min(90, b.Alfa1)) * Math.PI / 180, t2 = (90 - Math.Min(90, b.Alfa2)) * Math.PI / 180;
                Func<float, float, float> h = (a, v) =>
                {
                    double t0 = t1 + (t2 - t1) * v, t = t0 + a * (Math.PI - 2 * t0);
                    return (float)((Math.Sin(t) - Math.Sin(t0)) / (1 - Math.Sin(t0)));
                };
                Func<float, float, Vector3> point = (a, v) =>
                {
                    double t0 = t1 + (t2 - t1) * v, t = t0 + a * (Math.PI - 2 * t0);
                    float s = (float)((1 - Math.Cos(t) / Math.Cos(t0)) / 2);
                    return Plan(p, s, v) + up * (h(a, v) * (b.Freccia1 + (b.Freccia2 - b.Freccia1) * v));
                };
                float size = b.QuadLengthMax > 0 ? b.QuadLengthMax : QuadLengthMax;
                int nu = WallMesher.Divisions(Length(point, true), size, Math.Max(1, b.QuadNumMin2));
                int nv = WallMesher.Divisions(Vector3.Distance(p[0], p[3]), size, Math.Max(1, b.QuadNumMin1));
                Node[,] grid = ModelMesher.MeshSurface(c, nodes, b, layer, nu, nv, false, point, (a, v) => b.GetThickness(h(a, v)));
                for (int j = 0; j < nv; j++)
                {
                    if (b.IsRestrainedLeft)
                        ModelMesher.AddRestraint(c, b, new[] { grid[0, j].Key, grid[0, j + 1].Key }, b.MaterialKey).KeyGroupObjects = b.GroupObjectsKeys[0];
                    if (b.IsRestrainedRight)
                        ModelMesher.AddRestraint(c, b, new[] { grid[nu, j].Key, grid[nu, j + 1].Key }, b.MaterialKey).KeyGroupObjects = b.GroupObjectsKeys[1];
                }
                return;
            }
            var vb = (VaultBase)vault;
            float sizeV = vb.QuadLengthMax > 0 ? vb.QuadLengthMax : QuadLengthMax;
            if (vb is DomicalVault)
            {
                MeshWebs(c, nodes, vb, p, up, layer, sizeV);
                return;
            }
            float lu = (Vector3.Distance(p[0], p[1]) + Vector3.Distance(p[3], p[2])) / 2, lv = (Vector3.Distance(p[0], p[3]) + Vector3.Distance(p[1], p[2])) / 2;
            float flat = vb is SpecchioVault sv ? sv.dR : 0;
            Func<float, float, float, float> arc = (x, f, l) => f * (float)Math.Sqrt(Math.Max(0, 1 - Math.Pow(Math.Max(Math.Abs(2 * x - 1), l > 0 ? Math.Min(1, 2 * flat / l) : 0), 2)));
            Func<float, float, float> z;
            if (vb is CrossVault cv)
                z = (u, v) =>
                {
                    float fa = arc(u, cv.GetFrecciaSide(0) + (cv.GetFrecciaSide(2) - cv.GetFrecciaSide(0)) * v, lu);
                    float fb = arc(v, cv.GetFrecciaSide(3) + (cv.GetFrecciaSide(1) - cv.GetFrecciaSide(3)) * u, lv);
                    float top = Math.Max(cv.GetFrecciaSide(0), cv.GetFrecciaSide(3));
                    return Math.Max(fa, fb) + Math.Max(0, cv.Freccia - top) * (float)(Math.Sin(Math.PI * u) * Math.Sin(Math.PI * v));
                };
            else
                z = (u, v) => Math.Min(arc(u, vb.Freccia, lu), arc(v, vb.Freccia, lv));
            int n1 = WallMesher.Divisions(lu * 1.2f, sizeV, Math.Max(2, vb.QuadNumMin1)), n2 = WallMesher.Divisions(lv * 1.2f, sizeV, Math.Max(2, vb.QuadNumMin2));
            n1 += n1 % 2;
            n2 += n2 % 2;
            float rise = Math.Max(vb.Freccia, 1e-6f);
            Node[,] g = ModelMesher.MeshSurface(c, nodes, vb, layer, n1, n2, false, (u, v) => Plan(p, u, v) + up * z(u, v), (u, v) => vb.GetThickness(Math.Min(1, z(u, v) / rise)));
            if (vb is CrossVault)
            {
                Node[] corners = { g[0, 0], g[n1, 0], g[n1, n2], g[0, n2] };
                for (int side = 0; side < 4; side++)
                {
                    if (vb.IsRestrained[side])
                    {
                        Restraint r = ModelMesher.AddRestraint(c, vb, new[] { corners[side].Key }, vb.MaterialKey);
                        r.Type = TypeRestraintEnum.point;
                        r.KeyGroupObjects = vb.GroupObjectsKeys[side];
                    }
                }
                return;
            }
            var sides = new[] { new[] { 0, 0, 1, 0 }, new[] { 1, 0, 0, 1 }, new[] { 0, 1, 1, 0 }, new[] { 0, 0, 0, 1 } };
            for (int side = 0; side < 4; side++)
            {
                if (!vb.IsRestrained[side])
                    continue;
                int count = sides[side][2] == 1 ? n1 : n2;
                for (int k = 0; k < count; k++)
                {
                    int i0 = sides[side][0] * n1 + sides[side][2] * k, j0 = sides[side][1] * n2 + sides[side][3] * k;
                    ModelMesher.AddRestraint(c, vb, new[] { g[i0, j0].Key, g[i0 + sides[side][2], j0 + sides[side][3]].Key }, vb.MaterialKey).KeyGroupObjects = vb.GroupObjectsKeys[side];
                }
            }
        }

        // Webs from each side of the plan polygon to its centre, each with a quarter of ellipse
        // rising to the crown; the ring round the crown is of vertices.
        static void MeshWebs(Collections c, NodeFinder nodes, VaultBase vb, Vector3[] p, Vector3 up, int layer, float size)
        {
            Vector3 centre = p.Aggregate(Vector3.Zero, (a, b) => a + b) / p.Length;
            int nr = WallMesher.Divisions(p.Average(x => Vector3.Distance(x, centre)) * 1.2f, size, Math.Max(1, vb.QuadNumMin2));
            float rise = Math.Max(vb.Freccia, 1e-6f);
            for (int side = 0; side < p.Length; side++)
            {
                Vector3 a = p[side], b = p[(side + 1) % p.Length];
                int ns = WallMesher.Divisions(Vector3.Distance(a, b), size, Math.Max(1, vb.QuadNumMin1));
                Func<float, float> z = r => vb.Freccia * (float)Math.Sqrt(Math.Max(0, 1 - (1 - r) * (1 - r)));
                Node[,] g = ModelMesher.MeshSurface(c, nodes, vb, layer, ns, nr, false, (s, r) => a + (b - a) * s + (centre - (a + (b - a) * s)) * r + up * z(r),
                    (s, r) => vb.GetThickness(Math.Min(1, z(r) / rise)));
                if (vb.IsRestrained[side % vb.IsRestrained.Length])
                    for (int k = 0; k < ns; k++)
                        ModelMesher.AddRestraint(c, vb, new[] { g[k, 0].Key, g[k + 1, 0].Key }, vb.MaterialKey).KeyGroupObjects = vb.GroupObjectsKeys[side % vb.GroupObjectsKeys.Length];
            }
        }

        // Bilinear point of the plan quadrilateral p at (u, v).
        static Vector3 Plan(Vector3[] p, float u, float v)
        {
            return p[0] * ((1 - u) * (1 - v)) + p[1] * (u * (1 - v)) + p[2] * (u * v) + p[3] * ((1 - u) * v);
        }

        // Length of the line v = 0 (along u) of a surface, by 50 chords.
        static float Length(Func<float, float, Vector3> point, bool alongU)
        {
            float l = 0;
            for (int k = 0; k < 50; k++)
                l += Vector3.Distance(point(k / 50f, 0), point((k + 1) / 50f, 0));
            return l;
        }
    }

    /// <summary>
    /// Mesh sizes of the domes: quads no longer than QuadLengthMax, at least QuadNumMinHorizontal
    /// around and QuadNumMinVertical along the meridians.
    /// </summary>
    public static class DomeMesher
    {
        public static float QuadLengthMax = 0.5f;
        public static int QuadNumMinHorizontal = 16;
        public static int QuadNumMinVertical = 4;

        /// <summary>
        /// Meshes the dome: the half ellipsoid of semi-axes Ray1, Ray2, Ray3 on its base centre
        /// (node 0), along its meridians (its Angles, in degrees, when given; else evenly round)
        /// up to the level Zsup (the apex, closed by vertices, when Zsup reaches Ray3); thickness
        /// from ThicknessBottom to ThicknessTop with the height; the base ring restrained when
        /// IsBaseRestrained.
        /// </summary>
        internal static void Mesh(Collections c, NodeFinder nodes, Dome d)
        {
            Vector3 o = c.Nodes.Get(d.NodeKeys[0])?.Point ?? Vector3.Zero;
            float r3 = d.Ray3 > 0 ? d.Ray3 : Math.Max(d.Ray1, d.Ray2);
            double top = d.Zsup > 0 && d.Zsup < r3 ? Math.Asin(d.Zsup / r3) : Math.PI / 2;
            float size = d.QuadLengthMax > 0 ? d.QuadLengthMax : QuadLengthMax;
            List<float> angles = Angles(d.Angles, size, Math.Max(d.Ray1, d.Ray2), Math.Max(3, d.QuadNumMinHorizontal));
            int nu = angles.Count - 1;
            int nv = WallMesher.Divisions((float)(r3 * top), size, Math.Max(1, d.QuadNumMinVertical));
            Func<float, float> teta = u => Interpolate(angles, u);
            Node[,] g = ModelMesher.MeshSurface(c, nodes, d, d.LayerKey, nu, nv, true, (u, v) =>
            {
                double t = teta(u) * Math.PI / 180, phi = top * v;
                return o + new Vector3((float)(d.Ray1 * Math.Cos(phi) * Math.Cos(t)), (float)(d.Ray2 * Math.Cos(phi) * Math.Sin(t)), (float)(r3 * Math.Sin(phi)));
            }, (u, v) => d.ThicknessBottom + (d.ThicknessTop - d.ThicknessBottom) * v);
            if (d.IsBaseRestrained)
                for (int i = 0; i < nu; i++)
                    ModelMesher.AddRestraint(c, d, new[] { g[i, 0].Key, g[(i + 1) % nu, 0].Key }, d.MaterialKey);
        }

        /// <summary>
        /// Angle at the fraction u of the list, linearly between its entries.
        /// </summary>
        internal static float Interpolate(List<float> angles, float u)
        {
            int n = angles.Count - 1;
            float pos = Math.Max(0, Math.Min(1, u)) * n;
            int i = Math.Min(n - 1, (int)Math.Floor(pos));
            return angles[i] + (pos - i) * (angles[i + 1] - angles[i]);
        }

        /// <summary>
        /// Angles (degrees) round from 0 to 360: those given, or at least min parts no longer
        /// than size on the radius.
        /// </summary>
        internal static List<float> Angles(List<float> given, float size, float radius, int min)
        {
            if (given != null && given.Count > 1)
                return given.Concat(new[] { 0f, 360f }).Distinct().OrderBy(a => a).ToList();
            int n = WallMesher.Divisions((float)(2 * Math.PI * radius), size, min);
            return Enumerable.Range(0, n + 1).Select(i => 360f * i / n).ToList();
        }
    }

    /// <summary>
    /// Mesh of the drums (elliptic cylinders x = Ray1 cos t, y = Ray2 sin t): sizes, and the arc
    /// geometry of the ellipse.
    /// </summary>
    public static class DrumMesher
    {
        public static float QuadLengthMax = 0.5f;
        public static int QuadNumMinHorizontal = 16;
        public static int QuadNumMinVertical = 1;

        /// <summary>
        /// Meshes the drum: the elliptic cylinder Ray1 × Ray2 from node 1 up to node 2, between
        /// AngleFirst and AngleLast (its Angles, in degrees, when given), without the quads in its
        /// openings; thickness from ThicknessBottom to ThicknessTop; the base restrained when
        /// IsBaseRestrained.
        /// </summary>
        internal static void Mesh(Collections c, NodeFinder nodes, Drum d)
        {
            Vector3 a = c.Nodes.Get(d.NodeKey1)?.Point ?? Vector3.Zero, b = c.Nodes.Get(d.NodeKey2)?.Point ?? Vector3.Zero;
            float size = d.QuadLengthMax > 0 ? d.QuadLengthMax : QuadLengthMax;
            bool round = d.AngleLast - d.AngleFirst >= 360 - 1e-3f;
            List<float> angles = DomeMesher.Angles(d.Angles, size, Math.Max(d.Ray1, d.Ray2), Math.Max(3, d.QuadNumMinHorizontal))
                .Where(x => x >= d.AngleFirst - 1e-3f && x <= d.AngleLast + 1e-3f).ToList();
            if (!round)
                angles = angles.Concat(new[] { d.AngleFirst, d.AngleLast }).Distinct().OrderBy(x => x).ToList();
            int nu = angles.Count - 1;
            int nv = WallMesher.Divisions(Vector3.Distance(a, b), size, Math.Max(1, d.QuadNumMinVertical));
            var openings = d.OpeningKeys.Select(k => c.Openings.Get(k)).Where(o => o != null).ToList();
            float height = Vector3.Distance(a, b);
            Func<float, float> teta = u => DomeMesher.Interpolate(angles, u);
            Node[,] g = ModelMesher.MeshSurface(c, nodes, d, d.LayerKey, nu, nv, round, (u, v) =>
            {
                double t = teta(u) * Math.PI / 180;
                return a + (b - a) * v + new Vector3((float)(d.Ray1 * Math.Cos(t)), (float)(d.Ray2 * Math.Sin(t)), 0);
            }, (u, v) => d.ThicknessBottom + (d.ThicknessTop - d.ThicknessBottom) * v,
                (u, v) => openings.Any(o => teta(u) >= o.Alfa1 && teta(u) <= o.Alfa2 && v * height >= o.Zbottom && v * height <= o.Ztop));
            if (d.IsBaseRestrained)
                for (int i = 0; i < nu; i++)
                    ModelMesher.AddRestraint(c, d, new[] { g[i, 0].Key, g[(i + 1) % g.GetLength(0), 0].Key }, d.MaterialKey);
        }

        /// <summary>
        /// Parameter t of the point of the ellipse with semi-axes ray1 (x) and ray2 (y) seen at
        /// the polar angle teta, on the same turn as teta.
        /// </summary>
        public static float GetTeta(float ray2, float ray1, float teta)
        {
            double t = Math.Atan2(ray1 * Math.Sin(teta), ray2 * Math.Cos(teta));
            return (float)(t + 2 * Math.PI * Math.Round((teta - t) / (2 * Math.PI)));
        }

        /// <summary>
        /// Length of the ellipse arc from parameter teta1 to teta2, by Gauss quadrature with
        /// weights w at the abscissae csi of [-1, 1].
        /// </summary>
        public static float LArco(float teta1, float teta2, float ray1, float ray2, float[] w, float[] csi)
        {
            double half = (teta2 - teta1) / 2, mid = (teta2 + teta1) / 2, l = 0;
            for (int k = 0; k < csi.Length; k++)
            {
                double t = mid + half * csi[k];
                l += w[k] * Math.Sqrt(Math.Pow(ray1 * Math.Sin(t), 2) + Math.Pow(ray2 * Math.Cos(t), 2));
            }
            return (float)(l * half);
        }
    }
}

namespace ModelManagement
{
    /// <summary>
    /// Mesh of the arches: quads no longer than QuadLengthMax, at least QuadNumMin along the arch
    /// (the new arches take these sizes).
    /// </summary>
    public static class ArcoMesher
    {
        public static float QuadLengthMax = 0.5f;
        public static int QuadNumMin = 10;

        /// <summary>
        /// Divides the arch: its intrados (Bottom alignment) or mid-line (Center) is the circular
        /// arc through the springings Point1, Point2 with rise F; along it at least QuadNumMin
        /// quads, across the width W (centred on the springing line) quads no wider than the
        /// size. The thickness is T0, or for the other thickness laws it goes linearly from T0 at
        /// the springings to T1 at the crown; the nodes lie on the mid-surface, the normals are
        /// radial. Springings marked restrained get a line restraint on each edge, in the
        /// springing's thrust group.
        /// </summary>
        internal static void Mesh(Collections c, NodeFinder nodes, Arch arch)
        {
            Vector3 p1 = arch.Point1, p2 = arch.Point2;
            float span = Vector3.Distance(p1, p2);
            if (arch.F <= 0 || span <= 0)
                return;
            Vector3 u = Vector3.Normalize(p2 - p1);
            Vector3 up = Vector3.UnitZ - u * Vector3.Dot(Vector3.UnitZ, u);
            up = up.LengthSquared() > 1e-6f ? Vector3.Normalize(up) : Vector3.UnitY;
            Vector3 across = Vector3.Normalize(Vector3.Cross(u, up));
            float r = (span * span / 4 + arch.F * arch.F) / (2 * arch.F);
            Vector3 centre = (p1 + p2) / 2 + up * (arch.F - r);
            double phi1 = Math.Atan2(Vector3.Dot(p1 - centre, up), Vector3.Dot(p1 - centre, u));
            double phi2 = Math.Atan2(Vector3.Dot(p2 - centre, up), Vector3.Dot(p2 - centre, u));
            float size = arch.QuadLengthMax > 0 ? arch.QuadLengthMax : QuadLengthMax;
            int n = Mesher.WallMesher.Divisions((float)(r * (phi1 - phi2)), size, Math.Max(1, arch.QuadNumMin));
            int m = Mesher.WallMesher.Divisions(arch.W, size, 1);
            int layer = c.Layers.getLayerKey(LayerSetting.Arch) ?? arch.LayerKey;
            var grid = new Node[n + 1, m + 1];
            var thickness = new float[n + 1];
            var radial = new Vector3[n + 1];
            for (int i = 0; i <= n; i++)
            {
                double phi = phi1 + (phi2 - phi1) * i / n;
                float s = (float)i / n;
                thickness[i] = arch.ThicknessLaw == ThicknessLawEnum.Constant ? arch.T0 : arch.T0 + (arch.T1 - arch.T0) * (1 - Math.Abs(2 * s - 1));
                radial[i] = u * (float)Math.Cos(phi) + up * (float)Math.Sin(phi);
                float offset = (i == 0 ? arch.Alignment1 : i == n ? arch.Alignment2 : arch.Alignment1) == FrameSectionAlignmentEnum.Bottom ? thickness[i] / 2 : 0;
                for (int j = 0; j <= m; j++)
                    grid[i, j] = nodes.Get(centre + radial[i] * (r + offset) + across * (arch.W * ((float)j / m - 0.5f)), layer);
            }
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < m; j++)
                {
                    ModelMesher.AddQuad(c, arch, arch.MaterialKey, new[] { grid[i, j], grid[i + 1, j], grid[i + 1, j + 1], grid[i, j + 1] },
                        new[] { thickness[i], thickness[i + 1], thickness[i + 1], thickness[i] }, new[] { radial[i], radial[i + 1], radial[i + 1], radial[i] });
                }
            }
            for (int j = 0; j < m; j++)
            {
                if (arch.IsRestrainedAtNode1)
                    ModelMesher.AddRestraint(c, arch, new[] { grid[0, j].Key, grid[0, j + 1].Key }, arch.MaterialKey).KeyGroupObjects = arch.GroupObjectsKeys[0];
                if (arch.IsRestrainedAtNode2)
                    ModelMesher.AddRestraint(c, arch, new[] { grid[n, j].Key, grid[n, j + 1].Key }, arch.MaterialKey).KeyGroupObjects = arch.GroupObjectsKeys[1];
            }
        }
    }
}
