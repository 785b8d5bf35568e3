using System;
using System.Collections.Generic;
using System.Linq;
using MatrixManager;
using Microsoft.Xna.Framework;
using ModelManagement.ComputationalElementsOperations;
using Objects;
using Objects.ComputationalElements;

namespace SolverRuntime.Solving
{
    /// <summary>
    /// Law of an element on the global DOFs. Its generalized displacements are q = A U, each row
    /// of A being an afference list (global DOF, coefficient); Compute gives its forces f(q) and
    /// tangent k(q), assembled as Aᵀ f and Aᵀ k A. The last q and f are kept in the element's state.
    /// Up holds the plastic displacements (slips) of its springs at the last converged step, Trial
    /// those of the last assembly.
    /// </summary>
    internal abstract class ElementLaw
    {
        internal readonly ComputationalElement Element;
        private readonly AfferenceMatrix[] map;
        private readonly NodeC[] nodes;
        protected double[] Up = new double[1], Trial = new double[1];

        /// <summary>
        /// The generalized displacements are those of the nodes, map.Length / nodes.Length each
        /// (nodes null: the element does not stand on nodes).
        /// </summary>
        protected ElementLaw(ComputationalElement element, AfferenceMatrix[] map, NodeC[] nodes)
        {
            Element = element;
            this.map = map;
            this.nodes = nodes;
        }

        /// <summary>Forces f and, when k is not null, tangent k at the generalized displacements q.</summary>
        protected abstract void Compute(double[] q, double[] f, double[,] k);

        internal void Assemble(Vector U, Vector R, SparseMatrix K)
        {
            int n = map.Length;
            double[] q = new double[n];
            for (int a = 0; a < n; a++)
                for (int i = 0; i < map[a].N; i++)
                    q[a] += map[a].Read_Alfa(i) * U[map[a].Read_Gdl(i) - 1];
            double[] f = new double[n];
            double[,] k = K == null ? null : new double[n, n];
            Compute(q, f, k);
            for (int a = 0; a < n; a++)
                for (int i = 0; i < map[a].N; i++)
                {
                    int ga = map[a].Read_Gdl(i) - 1;
                    double alfa = map[a].Read_Alfa(i);
                    if (R != null)
                        R[ga] += alfa * f[a];
                    if (K != null)
                        for (int b = 0; b < n; b++)
                            for (int j = 0; j < map[b].N; j++)
                                if (k[a, b] != 0.0)
                                    K.Sum(ga, map[b].Read_Gdl(j) - 1, alfa * map[b].Read_Alfa(j) * k[a, b]);
                }
            if (R != null && nodes != null)
                for (int a = 0; a < n; a++)
                    nodes[a / (n / nodes.Length)].Status.F[a % (n / nodes.Length)] += f[a];
            if (Element.Status != null && Element.Status.U.Length == n)
            {
                Array.Copy(q, Element.Status.U, n);
                Array.Copy(f, Element.Status.F, n);
            }
        }

        /// <summary>Keeps the plastic displacements of the springs at U, a converged state.</summary>
        internal void Commit(Vector U)
        {
            Assemble(U, null, null);
            Array.Copy(Trial, Up, Up.Length);
        }

        /// <summary>Springs without plastic displacement (an analysis' start).</summary>
        internal void Reset()
        {
            Array.Clear(Up, 0, Up.Length);
        }

        /// <summary>
        /// Force of a spring at u from its plastic displacement Up[i]: ku (u - Up[i]), ku the
        /// unloading stiffness (UnloadingK, else K; K before it yields), within its backbone law
        /// at the farther of u and u - Up[i] on the force's side (rounding past it is no yielding);
        /// past it the spring is on that backbone and Trial[i] = u - force / ku. kt: the tangent.
        /// </summary>
        protected double Force(int i, Spring spring, double u, out double kt)
        {
            double ku = Up[i] != 0 && spring is Cyclic_AnyLoad c && c.UnloadingK > 0 ? c.UnloadingK : spring.K;
            double f = ku * (u - Up[i]);
            double x = f > 0 ? Math.Max(u, u - Up[i]) : Math.Min(u, u - Up[i]);
            double fb = spring.BackBone(x);
            kt = ku;
            Trial[i] = Up[i];
            if (f > 0 ? f <= fb * (1 + 1e-9) : f >= fb * (1 + 1e-9))
                return f;
            kt = Slope(spring, x);
            Trial[i] = u - fb / ku;
            return fb;
        }

        /// <summary>Slope of a spring's backbone law at u (central difference).</summary>
        protected static double Slope(Spring spring, double u)
        {
            double h = 1e-7 * Math.Max(Math.Abs(u), 1e-6);
            return (spring.BackBone(u + h) - spring.BackBone(u - h)) / (2 * h);
        }

        /// <summary>Rows of the rotation to the local frame e1, e2, e3.</summary>
        protected static double[,] Rotation(ReferenceSystem rs)
        {
            Vector3[] e = { rs.e1, rs.e2, rs.e3 };
            double[,] r = new double[3, 3];
            for (int i = 0; i < 3; i++)
            {
                r[i, 0] = e[i].X;
                r[i, 1] = e[i].Y;
                r[i, 2] = e[i].Z;
            }
            return r;
        }
    }

    /// <summary>
    /// Linear elastic two-node beam (Euler-Bernoulli, 12 DOFs: translations and rotations of the
    /// two nodes) with axial EA, torsional GJ and bending EIy (in the e1-e3 plane), EIz (e1-e2 plane).
    /// </summary>
    internal class FrameLaw : ElementLaw
    {
        private readonly double[,] kGlobal = new double[12, 12];

        internal FrameLaw(ComputationalElement frame, AfferenceMatrix[] map, NodeC[] nodes, double L, double EA, double GJ, double EIy, double EIz)
            : base(frame, map, nodes)
        {
            double[,] kl = new double[12, 12];
            kl[0, 0] = kl[6, 6] = EA / L; kl[0, 6] = -EA / L;
            kl[3, 3] = kl[9, 9] = GJ / L; kl[3, 9] = -GJ / L;
            kl[1, 1] = kl[7, 7] = 12 * EIz / (L * L * L); kl[1, 7] = -kl[1, 1];
            kl[1, 5] = kl[1, 11] = 6 * EIz / (L * L); kl[5, 7] = kl[7, 11] = -kl[1, 5];
            kl[5, 5] = kl[11, 11] = 4 * EIz / L; kl[5, 11] = 2 * EIz / L;
            kl[2, 2] = kl[8, 8] = 12 * EIy / (L * L * L); kl[2, 8] = -kl[2, 2];
            kl[2, 4] = kl[2, 10] = -6 * EIy / (L * L); kl[4, 8] = kl[8, 10] = -kl[2, 4];
            kl[4, 4] = kl[10, 10] = 4 * EIy / L; kl[4, 10] = 2 * EIy / L;
            for (int i = 0; i < 12; i++)
                for (int j = 0; j < i; j++)
                    kl[i, j] = kl[j, i];
            double[,] r = Rotation(frame.ReferenceSystem);
            // kGlobal = Tᵀ kl T with T = diag(r, r, r, r).
            for (int i = 0; i < 12; i++)
                for (int j = 0; j < 12; j++)
                {
                    double s = 0;
                    for (int a = 0; a < 3; a++)
                        for (int b = 0; b < 3; b++)
                            s += r[a, i % 3] * kl[i / 3 * 3 + a, j / 3 * 3 + b] * r[b, j % 3];
                    kGlobal[i, j] = s;
                }
        }

        protected override void Compute(double[] q, double[] f, double[,] k)
        {
            for (int i = 0; i < 12; i++)
                for (int j = 0; j < 12; j++)
                {
                    f[i] += kGlobal[i, j] * q[j];
                    if (k != null)
                        k[i, j] = kGlobal[i, j];
                }
        }
    }

    /// <summary>
    /// Axial spring between two nodes (6 DOFs: their translations): the axial force is the
    /// spring's at the elongation along e1 (Force).
    /// </summary>
    internal class TrussLaw : ElementLaw
    {
        private readonly Spring spring;
        private readonly double[] e = new double[3];

        internal TrussLaw(ComputationalElement truss, AfferenceMatrix[] map, NodeC[] nodes, Spring spring)
            : base(truss, map, nodes)
        {
            this.spring = spring;
            Vector3 e1 = truss.ReferenceSystem.e1;
            e[0] = e1.X; e[1] = e1.Y; e[2] = e1.Z;
        }

        protected override void Compute(double[] q, double[] f, double[,] k)
        {
            double u = 0;
            for (int i = 0; i < 3; i++)
                u += e[i] * (q[3 + i] - q[i]);
            double n = Force(0, spring, u, out double kt);
            spring.U = u;
            spring.F = n;
            for (int i = 0; i < 3; i++)
            {
                f[i] = -n * e[i];
                f[3 + i] = n * e[i];
            }
            if (k == null)
                return;
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                {
                    double kij = kt * e[i] * e[j];
                    k[i, j] = k[3 + i, 3 + j] = kij;
                    k[i, 3 + j] = k[3 + i, j] = -kij;
                }
        }
    }

    /// <summary>The seventh generalized displacement of a quad, governed by the quad's own spring.</summary>
    internal class PanelLaw : ElementLaw
    {
        private readonly Spring spring;

        internal PanelLaw(Quad quad)
            : base(quad, new[] { quad.Aff[6] }, null)
        {
            spring = quad.Spring;
        }

        protected override void Compute(double[] q, double[] f, double[,] k)
        {
            f[0] = Force(0, spring, q[0], out double kt);
            spring.U = q[0];
            spring.F = f[0];
            if (k == null)
                return;
            k[0, 0] = kt;
        }
    }

    /// <summary>
    /// Interface between two rigid elements (quads, vertices, solids) along their common edge
    /// p1-p2 (the interface's nodes), its springs spread along the edge: a list of n springs
    /// stands at the centres of n equal parts of it, a single spring for the whole edge at its
    /// two Gauss points with half its stiffness each. A common face (four nodes p1..p4: a
    /// solid's) stands as the edge from the middle of p4-p1 to that of p2-p3 of a shell normal
    /// to the face, its width across that edge the thickness. The normal springs Trasv_1 and
    /// Trasv_2 act across the edge in the plane of the first element or that shell (with a
    /// solid exactly in it: normal to the face, or to the quad's edge), a quarter of the
    /// thickness (of the elements that have one) above and below the mid-surface; the sliding
    /// springs Slid act along the edge and SlidOutPlan across the plane, on the mid-surface.
    /// Each spring takes the relative displacement of the
    /// two elements at its point along its direction: the normal ones by Force, the sliding ones
    /// with K from their slip up to their friction limit, the back-bone of their law at their
    /// share of the interface's normal force (that of the normal springs, compression
    /// negative), beyond which they slide at that force, their slip growing.
    /// </summary>
    internal class InterfaceLaw : ElementLaw
    {
        private readonly List<Spring> springs = new List<Spring>();
        private readonly List<double> factors = new List<double>();
        private readonly List<double> shares = new List<double>();
        private readonly List<double[]> rows = new List<double[]>();

        /// <summary>c1, c2: the corners of the elements; p: the points of the interface's nodes.</summary>
        internal InterfaceLaw(Interface i, ComputationalElement e1, Vector3[] c1, ComputationalElement e2, Vector3[] c2, Vector3[] p)
            : base(i, e1.Aff.Concat(e2.Aff).ToArray(), null)
        {
            bool face = p.Length == 4;
            Vector3 p1 = face ? (p[0] + p[3]) / 2 : p[0], p2 = face ? (p[1] + p[2]) / 2 : p[1];
            Vector3 s = Vector3.Normalize(p2 - p1);
            Vector3 w = face ? (p[2] + p[3] - p[0] - p[1]) / 2 : Vector3.Zero;
            w -= s * Vector3.Dot(w, s);
            Vector3 n = face ? Vector3.Normalize(w) : e1.ReferenceSystem.e3;
            Vector3 d = e2.G - e1.G;
            if (e1 is Solid || e2 is Solid)
                d -= n * Vector3.Dot(d, n);
            Vector3 m = Vector3.Normalize(d - s * Vector3.Dot(d, s));
            double t = face ? w.Length() : new[] { e1, e2 }.Where(e => e.Thickness.Length > 0).Average(e => Thickness(e, i.NodeKeys));
            Vector3[][] c = { c1, c2 };
            ComputationalElement[] e = { e1, e2 };
            Add(i.Trasv_1, e, c, p1, p2, m, n * (float)(t / 4));
            Add(i.Trasv_2, e, c, p1, p2, m, n * (float)(-t / 4));
            Add(i.Slid, e, c, p1, p2, s, Vector3.Zero);
            Add(i.SlidOutPlan, e, c, p1, p2, n, Vector3.Zero);
            Up = new double[springs.Count];
            Trial = new double[springs.Count];
        }

        private void Add(List<Spring> list, ComputationalElement[] e, Vector3[][] c, Vector3 p1, Vector3 p2, Vector3 dir, Vector3 offset)
        {
            double[] at = list.Count == 1 ? new[] { 0.5 - 0.5 / Math.Sqrt(3), 0.5 + 0.5 / Math.Sqrt(3) } : Enumerable.Range(0, list.Count).Select(r => (r + 0.5) / list.Count).ToArray();
            for (int r = 0; r < at.Length; r++)
            {
                Vector3 x = p1 + (p2 - p1) * (float)at[r] + offset;
                springs.Add(list[list.Count == 1 ? 0 : r]);
                factors.Add(list.Count == 1 ? 0.5 : 1.0);
                shares.Add(1.0 / list.Count);
                rows.Add(Shape(e[0], c[0], x, dir, -1).Concat(Shape(e[1], c[1], x, dir, 1)).ToArray());
            }
        }

        /// <summary>
        /// Displacement along dir at x for a unit value of each generalized displacement of el
        /// (translations, rotations about G and, for a quad, the motion along e3 of its corners,
        /// alternately +1 and -1, linear along its edges), times sign.
        /// </summary>
        private static double[] Shape(ComputationalElement el, Vector3[] c, Vector3 x, Vector3 dir, int sign)
        {
            double[] b = new double[el.Aff.Count];
            Vector3 r = x - el.G;
            Vector3 rd = Vector3.Cross(r, dir);
            double[] v = { dir.X, dir.Y, dir.Z, rd.X, rd.Y, rd.Z };
            for (int j = 0; j < Math.Min(6, b.Length); j++)
                b[j] = sign * v[j];
            if (el is Quad quad && b.Length > 6)
            {
                int k = Enumerable.Range(0, 4).OrderBy(j => DistanceToEdge(x, c[j], c[(j + 1) % 4])).First();
                Vector3 edge = c[(k + 1) % 4] - c[k];
                double u = Vector3.Dot(x - c[k], edge) / edge.LengthSquared();
                double w = (1 - u) * (k % 2 == 0 ? 1 : -1) + u * ((k + 1) % 2 == 0 ? 1 : -1);
                b[6] = sign * w * Vector3.Dot(quad.ReferenceSystem.e3, dir);
            }
            return b;
        }

        private static double DistanceToEdge(Vector3 x, Vector3 a, Vector3 b)
        {
            double u = Math.Max(0, Math.Min(1, Vector3.Dot(x - a, b - a) / (b - a).LengthSquared()));
            return (x - (a + (b - a) * (float)u)).Length();
        }

        /// <summary>Mean thickness of an element at the nodes keys (of its own nodes).</summary>
        private static double Thickness(ComputationalElement el, int[] keys)
        {
            var t = keys.Select(k => Array.IndexOf(el.NodeKeys, k)).Where(j => j >= 0 && j < el.Thickness.Length).Select(j => (double)el.Thickness[j]).ToList();
            return t.Count > 0 ? t.Average() : 0;
        }

        protected override void Compute(double[] q, double[] f, double[,] k)
        {
            foreach (Spring spring in springs)
                spring.U = spring.F = 0;
            double normal = 0;
            for (int sp = 0; sp < springs.Count; sp++)
            {
                double[] b = rows[sp];
                Spring spring = springs[sp];
                double u = 0;
                for (int a = 0; a < b.Length; a++)
                    u += b[a] * q[a];
                bool friction = spring is SpringCoulomb02;
                double kt = spring.K;
                Trial[sp] = Up[sp];
                double force = factors[sp] * (friction ? spring.K * (u - Up[sp]) : Force(sp, spring, u, out kt));
                kt *= factors[sp];
                double limit = friction ? factors[sp] * spring.BackBone(normal * shares[sp]) : 0;
                if (!friction)
                    normal += force;
                else if (Math.Abs(force) > limit)
                {
                    force = Math.Sign(force) * limit;
                    kt = 0;
                    Trial[sp] = u - force / (factors[sp] * spring.K);
                }
                spring.U += factors[sp] * u;
                spring.F += force;
                for (int a = 0; a < b.Length; a++)
                {
                    f[a] += force * b[a];
                    if (k != null)
                        for (int c = 0; c < b.Length; c++)
                            k[a, c] += kt * b[a] * b[c];
                }
            }
        }
    }
}
