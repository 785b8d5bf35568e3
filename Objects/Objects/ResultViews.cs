using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using UtilityLibrary;
using UtilityLibrary.Tipi;

namespace Objects
{
    // Result views of the elements at the current state (Status and the springs' F, U, phase).

    public partial class ComputationalElement
    {
        /// <summary>
        /// Displacement of the point p moving with the element: the translation of G plus the
        /// rotation about G (the first six generalized displacements).
        /// </summary>
        internal virtual Vector3 RigidDisplacement(Vector3 p)
        {
            double[] u = Status?.U ?? new double[0];
            if (u.Length < 6)
                return Vector3.Zero;
            var rot = new Vector3((float)u[3], (float)u[4], (float)u[5]);
            return new Vector3((float)u[0], (float)u[1], (float)u[2]) + Vector3.Cross(rot, p - G);
        }
    }

    public partial class Frame
    {
        /// <summary>
        /// Internal forces N, My, Mz, Mt, Vy, Vz (local frame e1, e2, e3) of the section at the
        /// distance x from node 1: those on its face towards node 2, from the equilibrium of the
        /// part between node 1 and x under the end forces of node 1 (Status.F[0..5], global).
        /// </summary>
        public double[] SectionForces(double x)
        {
            double[] f = Local(Status.F, 0), m = Local(Status.F, 3);
            return new[] { -f[0], -m[1] - x * f[2], -m[2] + x * f[1], -m[0], -f[1], -f[2] };
        }

        /// <summary>
        /// Displacement (global) of the axis at the distance x from node 1, from the end
        /// translations and rotations (Status.U): linear along e1, cubic (Hermite) across it.
        /// </summary>
        public Vector3 SectionDisplacement(double x)
        {
            double[] u1 = Local(Status.U, 0), r1 = Local(Status.U, 3), u2 = Local(Status.U, 6), r2 = Local(Status.U, 9);
            double s = x / L, h1 = 1 - 3 * s * s + 2 * s * s * s, h2 = x * (1 - s) * (1 - s), h3 = 1 - h1, h4 = x * (s * s - s);
            double u = (1 - s) * u1[0] + s * u2[0], v = h1 * u1[1] + h2 * r1[2] + h3 * u2[1] + h4 * r2[2], w = h1 * u1[2] - h2 * r1[1] + h3 * u2[2] - h4 * r2[1];
            return ReferenceSystem.e1 * (float)u + ReferenceSystem.e2 * (float)v + ReferenceSystem.e3 * (float)w;
        }

        // Components along e1, e2, e3 of the global vector g[i..i+2].
        double[] Local(double[] g, int i)
        {
            return new[] { ReferenceSystem.e1, ReferenceSystem.e2, ReferenceSystem.e3 }.Select(e => e.X * g[i] + e.Y * g[i + 1] + e.Z * g[i + 2]).ToArray();
        }
    }

    public partial class Quad
    {
        /// <summary>
        /// Natural coordinates (ξ, η in -1..1; node 0 at (-1,-1), node 2 at (1,1)) of the point p
        /// projected on the plane e1-e2 of the quadrilateral corners c.
        /// </summary>
        internal void NaturalCoordinates(IList<Vector3> c, Vector3 p, out double xi, out double eta)
        {
            Vector3 e1 = ReferenceSystem.e1, e2 = ReferenceSystem.e2;
            double[] x = c.Select(v => (double)Vector3.Dot(v, e1)).ToArray(), y = c.Select(v => (double)Vector3.Dot(v, e2)).ToArray();
            double px = Vector3.Dot(p, e1), py = Vector3.Dot(p, e2);
            double[] sx = { -1, 1, 1, -1 }, sy = { -1, -1, 1, 1 };
            xi = eta = 0;
            for (int it = 0; it < 25; it++)
            {
                double fx = -px, fy = -py, a = 0, b = 0, cc = 0, d = 0;
                for (int k = 0; k < 4; k++)
                {
                    double n = (1 + sx[k] * xi) * (1 + sy[k] * eta) / 4;
                    fx += n * x[k];
                    fy += n * y[k];
                    a += sx[k] * (1 + sy[k] * eta) / 4 * x[k];
                    b += sy[k] * (1 + sx[k] * xi) / 4 * x[k];
                    cc += sx[k] * (1 + sy[k] * eta) / 4 * y[k];
                    d += sy[k] * (1 + sx[k] * xi) / 4 * y[k];
                }
                double det = a * d - b * cc;
                if (Math.Abs(det) < 1e-300)
                    break;
                double dxi = (d * fx - b * fy) / det, deta = (a * fy - cc * fx) / det;
                xi -= dxi;
                eta -= deta;
                if (Math.Abs(dxi) + Math.Abs(deta) < 1e-12)
                    break;
            }
        }

        internal override Vector3 RigidDisplacement(Vector3 p)
        {
            return RigidDisplacement(p, GetNodeList(2));
        }

        // Rigid motion plus the warping along e3, bilinear between the corners c (+1, -1, +1, -1).
        Vector3 RigidDisplacement(Vector3 p, IList<Vector3> c)
        {
            Vector3 d = base.RigidDisplacement(p);
            double[] u = Status?.U ?? new double[0];
            if (u.Length > 6)
            {
                NaturalCoordinates(c, p, out double xi, out double eta);
                d += ReferenceSystem.e3 * (float)(u[6] * xi * eta);
            }
            return d;
        }

        /// <summary>
        /// The point of the face (0 top, 1 bottom, any other the mid-surface) moved by the current
        /// displacements times scale; with onlyDisplacement, the scaled displacement alone.
        /// </summary>
        public Vector3 DisplacementsCurrent(float scale, Vector3 point, int face, bool onlyDisplacement)
        {
            Vector3 d = RigidDisplacement(point, GetNodeList(face)) * scale;
            return onlyDisplacement ? d : point + d;
        }

        /// <summary>
        /// Stresses of each edge on the face (0 top: first row of transversal springs, 1 bottom:
        /// second row, other: both): normal (tension positive), in-plane and out-of-plane shear,
        /// as force over area of the springs of the edge's interfaces.
        /// </summary>
        double[][] EdgeStresses(int face)
        {
            var interfaces = ModelLibrary.Model.GetIstance().Collections.Interfaces;
            var s = new double[4][];
            for (int e = 0; e < 4; e++)
            {
                var springs = Interfaces[e].Select(k => interfaces.Get(k)).Where(i => i != null).ToList();
                Func<IEnumerable<Spring>, double> stress = list =>
                {
                    double a = list.Sum(x => x.Area);
                    return a > 0 ? list.Sum(x => x.F) / a : 0;
                };
                s[e] = new[]
                {
                    stress(springs.SelectMany(i => face == 0 ? i.Trasv_1 : face == 1 ? i.Trasv_2 : i.GetTrasv().ToList())),
                    stress(springs.SelectMany(i => i.Slid)),
                    stress(springs.SelectMany(i => i.SlidOutPlan)),
                };
            }
            return s;
        }

        /// <summary>
        /// Stress tensor (local frame e1, e2, e3) at the point p of the face, interpolated from the
        /// edges: σ11 between edges 3 and 1, σ22 between edges 0 and 2, σ12 from the in-plane
        /// shear of all four, σ13 and σ23 from the out-of-plane shear; σ33 is zero.
        /// </summary>
        public double[,] GetStressTensor(int face, Vector3 p)
        {
            NaturalCoordinates(GetNodeList(face), p, out double xi, out double eta);
            double[][] s = EdgeStresses(face);
            var t = new double[3, 3];
            t[0, 0] = ((1 - xi) * s[3][0] + (1 + xi) * s[1][0]) / 2;
            t[1, 1] = ((1 - eta) * s[0][0] + (1 + eta) * s[2][0]) / 2;
            t[0, 1] = t[1, 0] = ((1 - xi) * s[3][1] + (1 + xi) * s[1][1] + (1 - eta) * s[0][1] + (1 + eta) * s[2][1]) / 4;
            t[0, 2] = t[2, 0] = ((1 - xi) * s[3][2] + (1 + xi) * s[1][2]) / 2;
            t[1, 2] = t[2, 1] = ((1 - eta) * s[0][2] + (1 + eta) * s[2][2]) / 2;
            return t;
        }

        /// <summary>
        /// Component of the stress at the point p of the face that the response type names: the
        /// tensor's components (t11, t22, t33, t12, t13, t23 under the names the tensor window
        /// reads them by), the main compressive and tensile stresses, the out-of-plane and the
        /// principal shear, the local and global components and the Von Mises stress.
        /// </summary>
        public float GetTensorValue(int face, Vector3 p, ResponseTypeEnum responseType)
        {
            double[,] t = GetStressTensor(face, p);
            double mean = (t[0, 0] + t[1, 1]) / 2, radius = Math.Sqrt(Math.Pow((t[0, 0] - t[1, 1]) / 2, 2) + t[0, 1] * t[0, 1]);
            switch (responseType)
            {
                case ResponseTypeEnum.Elem_MembraneShell_MainCompressiveNormalStressesSpectardLSA:
                case ResponseTypeEnum.SigmaLocalX: return (float)t[0, 0];
                case ResponseTypeEnum.Elem_MembraneShell_MainNormalCompressiveStrainsSpectraLSA:
                case ResponseTypeEnum.SigmaLocalY: return (float)t[1, 1];
                case ResponseTypeEnum.Elem_MembraneShell_MainNormalCompressiveStrainsSpectraNLA: return (float)t[2, 2];
                case ResponseTypeEnum.Elem_MembraneShell_MainTensileNormalStressesSpectardLSA: return (float)t[0, 1];
                case ResponseTypeEnum.Elem_MembraneShell_MainNormalTensileStrainsSpectraLSA: return (float)t[0, 2];
                case ResponseTypeEnum.Elem_MembraneShell_MainNormalTensileStrainsSpectraNLA: return (float)t[1, 2];
                case ResponseTypeEnum.Elem_MembraneShell_xShearStressesNLA:
                case ResponseTypeEnum.Elem_MembraneShell_MainNormalCompressiveStressesNLA:
                case ResponseTypeEnum.Elem_MembraneShell_MainCompressiveNormalStressesSpectardNLA:
                case ResponseTypeEnum.SigmaMainCompressionStress: return (float)(mean - radius);
                case ResponseTypeEnum.Elem_MembraneShell_xShearStressesLSA:
                case ResponseTypeEnum.Elem_MembraneShell_MainNormalTensileStressesNLA:
                case ResponseTypeEnum.Elem_MembraneShell_MainTensileNormalStressesSpectardNLA:
                case ResponseTypeEnum.SigmaMainTensileStress: return (float)(mean + radius);
                case ResponseTypeEnum.Elem_MembraneShell_OutOfPlaneShearStressesSpectraNLA:
                case ResponseTypeEnum.Elem_MembraneShell_OutOfPlaneShearStressesSpectraLSA: return (float)Math.Sqrt(t[0, 2] * t[0, 2] + t[1, 2] * t[1, 2]);
                case ResponseTypeEnum.Elem_MembraneShell_PrincipalShearStressesSpectraNLA:
                case ResponseTypeEnum.Elem_MembraneShell_PrincipalShearStressesSpectraLSA: return (float)radius;
                case ResponseTypeEnum.VonMisesStress:
                    return (float)Math.Sqrt(((t[0, 0] - t[1, 1]) * (t[0, 0] - t[1, 1]) + t[1, 1] * t[1, 1] + t[0, 0] * t[0, 0]) / 2
                        + 3 * (t[0, 1] * t[0, 1] + t[0, 2] * t[0, 2] + t[1, 2] * t[1, 2]));
            }
            Vector3[] e = { ReferenceSystem.e1, ReferenceSystem.e2, ReferenceSystem.e3 };
            Func<int, int, float> global = (a, b) =>
            {
                double v = 0;
                for (int i = 0; i < 3; i++)
                    for (int j = 0; j < 3; j++)
                        v += Component(e[i], a) * t[i, j] * Component(e[j], b);
                return (float)v;
            };
            switch (responseType)
            {
                case ResponseTypeEnum.SigmaGlobalX: return global(0, 0);
                case ResponseTypeEnum.SigmaGlobalY: return global(1, 1);
                case ResponseTypeEnum.SigmaGlobalZ: return global(2, 2);
                case ResponseTypeEnum.SigmaGlobalXY: return global(0, 1);
                case ResponseTypeEnum.SigmaGlobalXZ: return global(0, 2);
                case ResponseTypeEnum.SigmaGlobalYZ: return global(1, 2);
            }
            throw new ArgumentException("Not a stress of a quad: " + responseType, nameof(responseType));
        }

        static double Component(Vector3 v, int i)
        {
            return i == 0 ? v.X : i == 1 ? v.Y : v.Z;
        }

        /// <summary>
        /// Main compressive stress at the four corners of the face (0: corners top, 1: bottom),
        /// the colours of the quad's compression map; the corner with the largest compression
        /// goes to maxIndexTop or maxIndexBottom.
        /// </summary>
        public float[] GetColorMapValues(Vector3[] top, Vector3[] bottom, int face, ref int maxIndexTop, ref int maxIndexBottom)
        {
            Vector3[] corners = face == 0 ? top : bottom;
            var values = new float[4];
            for (int k = 0; k < 4; k++)
                values[k] = GetTensorValue(face, corners[k], ResponseTypeEnum.SigmaMainCompressionStress);
            int min = Array.IndexOf(values, values.Min());
            if (face == 0)
                maxIndexTop = min;
            else
                maxIndexBottom = min;
            return values;
        }

        public static string[] GetExcelHeadersQuadShear() => new[] { "Step", "Quad", "Shear force", "Shear displacement", "Shear stress", "Phase" };
        public static string[] GetExcelHeadersDimensionQuadShear() => new[] { "", "", "[F]", "[L]", "[F/L2]", "" };

        /// <summary>
        /// Row of the shear of the panel: force, displacement, stress and phase of its diagonal
        /// spring.
        /// </summary>
        public static object[] GetExcelValuesQuadShear(string step, Quad quad)
        {
            Spring s = quad.Spring;
            if (s == null)
                return new object[] { step, quad.Key, 0.0, 0.0, 0.0, "" };
            return new object[] { step, quad.Key, s.F, s.U, s.GetStress(), CustomConverter.GetSpringPhaseEnumToString(s.Phase, ResponseTypeEnum.DiagonalQuadPhase) };
        }

        public static string[] GetExcelHeadersQuadMainCompression() => new[] { "Step", "Quad", "Corner", "X", "Y", "Z", "Main compression" };
        public static string[] GetExcelHeadersDimensionQuadMainCompression() => new[] { "", "", "", "[L]", "[L]", "[L]", "[F/L2]" };

        /// <summary>
        /// Row of corner jj of a face: its position and the main compressive stress there.
        /// </summary>
        public static object[] GetExcelValuesQuadMainCompression(string step, Quad quad, float[] values, Vector3[] corners, int jj)
        {
            return new object[] { step, quad.Key, jj + 1, corners[jj].X, corners[jj].Y, corners[jj].Z, values[jj] };
        }
    }

    public partial class Interface
    {
        /// <summary>
        /// Springs the response type shows: the sliding, the out-of-plane sliding or the
        /// transversal ones (both rows).
        /// </summary>
        public Spring[] GetSprings(ResponseTypeEnum responseType)
        {
            string name = responseType.ToString();
            if (responseType == ResponseTypeEnum.TypeModel4 || name.Contains("SlidOutPlan") || name.Contains("SlidingOutOfPlane"))
                return GetSlidOutPlan();
            if (responseType == ResponseTypeEnum.TypeModel3 || name.Contains("Slid"))
                return GetSlid();
            return GetTrasv();
        }

        /// <summary>
        /// Strip of the interface section (x along the interface from node 1, y across the
        /// thickness) that spring index of the response's springs stands for, the spring's stress
        /// and its colour (by phase for the phase responses, else on the map between the
        /// extreme stresses of those springs). The rows of transversal springs take the upper
        /// and lower halves of the thickness, the sliding ones all of it.
        /// </summary>
        public void GetSpringResponse(ResponseTypeEnum responseType, int index, ref Vector2[] points, ref System.Drawing.Color color, ref double value)
        {
            Spring[] springs = GetSprings(responseType);
            List<Node> nodes = getNodes();
            float l = Vector3.Distance(nodes[0].Point, nodes[1].Point);
            float t = l > 0 ? (float)(GetTrasv().Sum(s => s.Area) / l) : 0;
            bool trasv = springs.Length > 0 && Trasv_1.Concat(Trasv_2).Contains(springs[0]);
            int rows = trasv && index >= Trasv_1.Count ? Trasv_2.Count : trasv ? Trasv_1.Count : springs.Length;
            int row = trasv && index >= Trasv_1.Count ? index - Trasv_1.Count : index;
            float y0 = trasv ? (index < Trasv_1.Count ? 0 : -t / 2) : -t / 2;
            float y1 = trasv ? (index < Trasv_1.Count ? t / 2 : 0) : t / 2;
            float x0 = l * row / rows, x1 = l * (row + 1) / rows;
            points = new[] { new Vector2(x0, y0), new Vector2(x1, y0), new Vector2(x1, y1), new Vector2(x0, y1) };
            Spring spring = springs[index];
            value = spring.GetStress();
            if (responseType.ToString().Contains("Phase"))
            {
                color = System.Drawing.Color.FromName(CustomConverter.GetXNAColorNameFromSpringPhaseEnum(spring.Phase, responseType));
                return;
            }
            float max = (float)springs.Max(s => s.GetStress()), min = (float)springs.Min(s => s.GetStress());
            color = CustomConverter.GetSystemDrawingColorFromXnaColor(CustomConverter.GetXNAColorFromValue((float)value, max, min, DefaultValues.GetColorModeEnumByResponseTypeEnum(responseType), 5));
        }

        /// <summary>
        /// Motion of the interface's two sides in its frame: displacement of the frame's origin
        /// (node 1) and rotation of the side of the first parent element (spos, rot) and of the
        /// second (pos_min, rot_min), so that a point P of the frame moves by spos + rot × P; and
        /// their out-of-plane slidings (along e3).
        /// </summary>
        public void GetDisplacementVectors(ref Vector3 spos, ref Vector3 pos_min, ref Vector3 rot, ref Vector3 rot_min, ref Vector3 sliop, ref Vector3 sliop_min)
        {
            var collections = ModelLibrary.Model.GetIstance().Collections;
            Vector3 c = ReferenceSystem.Origin;
            Side(collections.TryGetElement(ParentElementKey1, ParentTypeElement1) as ComputationalElement, c, out spos, out rot);
            Side(collections.TryGetElement(ParentElementKey2, ParentTypeElement2) as ComputationalElement, c, out pos_min, out rot_min);
            sliop = new Vector3(0, 0, spos.Z);
            sliop_min = new Vector3(0, 0, pos_min.Z);
        }

        void Side(ComputationalElement parent, Vector3 c, out Vector3 displacement, out Vector3 rotation)
        {
            displacement = rotation = Vector3.Zero;
            if (parent == null)
                return;
            Vector3 d = parent.RigidDisplacement(c);
            double[] u = parent.Status?.U ?? new double[0];
            Vector3 r = u.Length >= 6 ? new Vector3((float)u[3], (float)u[4], (float)u[5]) : Vector3.Zero;
            displacement = Local(d);
            rotation = Local(r);
        }

        Vector3 Local(Vector3 v)
        {
            return new Vector3(Vector3.Dot(v, ReferenceSystem.e1), Vector3.Dot(v, ReferenceSystem.e2), Vector3.Dot(v, ReferenceSystem.e3));
        }
    }
}
