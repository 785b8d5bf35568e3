using System;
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
            var t = new float[nx + 1, ny + 1];
            var n = new Vector3[nx + 1, ny + 1];
            for (int i = 0; i <= nx; i++)
            {
                for (int j = 0; j <= ny; j++)
                {
                    grid[i, j] = nodes.Get(MeshTools.Bilinear(v, (float)i / nx, (float)j / ny), layer);
                    t[i, j] = p.Thickness1 + (p.Thickness2 - p.Thickness1) * i / nx;
                    n[i, j] = normal;
                }
            }
            MeshTools.Quads(c, p, p.MaterialKey, grid, t, n);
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
            var thickness = new float[n + 1, m + 1];
            var radial = new Vector3[n + 1, m + 1];
            for (int i = 0; i <= n; i++)
            {
                double phi = phi1 + (phi2 - phi1) * i / n;
                float s = (float)i / n;
                float t = arch.ThicknessLaw == ThicknessLawEnum.Constant ? arch.T0 : arch.T0 + (arch.T1 - arch.T0) * (1 - Math.Abs(2 * s - 1));
                Vector3 radius = u * (float)Math.Cos(phi) + up * (float)Math.Sin(phi);
                float offset = (i == 0 ? arch.Alignment1 : i == n ? arch.Alignment2 : arch.Alignment1) == FrameSectionAlignmentEnum.Bottom ? t / 2 : 0;
                for (int j = 0; j <= m; j++)
                {
                    grid[i, j] = nodes.Get(centre + radius * (r + offset) + across * (arch.W * ((float)j / m - 0.5f)), layer);
                    thickness[i, j] = t;
                    radial[i, j] = radius;
                }
            }
            Mesher.MeshTools.Quads(c, arch, arch.MaterialKey, grid, thickness, radial);
            if (arch.IsRestrainedAtNode1)
                Mesher.MeshTools.Restrain(c, arch, Enumerable.Range(0, m + 1).Select(j => grid[0, j]).ToList(), arch.MaterialKey, arch.GroupObjectsKeys[0]);
            if (arch.IsRestrainedAtNode2)
                Mesher.MeshTools.Restrain(c, arch, Enumerable.Range(0, m + 1).Select(j => grid[n, j]).ToList(), arch.MaterialKey, arch.GroupObjectsKeys[1]);
        }
    }
}
