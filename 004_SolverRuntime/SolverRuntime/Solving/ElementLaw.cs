using System;
using MatrixManager;
using Microsoft.Xna.Framework;
using Objects;
using Objects.ComputationalElements;

namespace SolverRuntime.Solving
{
    /// <summary>
    /// Law of an element on the global DOFs. Its generalized displacements are q = A U, each row
    /// of A being an afference list (global DOF, coefficient); Compute gives its forces f(q) and
    /// tangent k(q), assembled as Aᵀ f and Aᵀ k A. The last q and f are kept in the element's state.
    /// </summary>
    internal abstract class ElementLaw
    {
        internal readonly ComputationalElement Element;
        private readonly AfferenceMatrix[] map;
        private readonly NodeC[] nodes;

        /// <summary>The generalized displacements are those of the nodes, map.Length / nodes.Length each.</summary>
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
            if (R != null)
                for (int a = 0; a < n; a++)
                    nodes[a / (n / nodes.Length)].Status.F[a % (n / nodes.Length)] += f[a];
            if (Element.Status != null && Element.Status.U.Length == n)
            {
                Array.Copy(q, Element.Status.U, n);
                Array.Copy(f, Element.Status.F, n);
            }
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
    /// spring's backbone law at the elongation along e1, its tangent the slope of that law.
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
            double n = spring.BackBone(u);
            spring.U = u;
            spring.F = n;
            for (int i = 0; i < 3; i++)
            {
                f[i] = -n * e[i];
                f[3 + i] = n * e[i];
            }
            if (k == null)
                return;
            double h = 1e-7 * Math.Max(Math.Abs(u), 1e-6);
            double kt = (spring.BackBone(u + h) - spring.BackBone(u - h)) / (2 * h);
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                {
                    double kij = kt * e[i] * e[j];
                    k[i, j] = k[3 + i, 3 + j] = kij;
                    k[i, 3 + j] = k[3 + i, j] = -kij;
                }
        }
    }
}
