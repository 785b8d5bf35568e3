using System;
using System.ComponentModel;
using System.Linq;
using Objects.Section;
using UtilityLibrary.Tipi;

namespace Objects
{
    // Beam formulation of the frame. Its twelve modes (unit end displacements) are grouped by
    // plane: 0-3 bending in x-y (v1, θz1, v2, θz2), 4-7 bending in x-z (w1, θy1, w2, θy2), 8-9
    // axial (u1, u2), 10-11 torsion (θx1, θx2). Components: displacements (u, v, w), rotations
    // (θx, θy, θz) with θz = dv/dx and θy = -dw/dx without shear, deformations (axial strain,
    // curvature κy = dθy/dx, curvature κz = dθz/dx). The Timoshenko theory adds the shear
    // flexibility EI/GA of the section; the discontinuities at Xi_beta·L add, at their abscissa, a
    // jump of the rotation (or of u, θx) equal to BetaStar times the curvature (strain, twist).
    public partial class Frame
    {
        public const int Modes = 12;

        static readonly double[] GaussLegendre5 = { -0.906179845938664, -0.538469310105683, 0, 0.538469310105683, 0.906179845938664 };
        static readonly double[] GaussLobatto5 = { -1, -0.654653670707977, 0, 0.654653670707977, 1 };

        /// <summary>Abscissae of the discontinuities (Xi_beta·L), set by UpdateBetaStar.</summary>
        [Browsable(false)] public double[] XStar { get; private set; } = new double[0];
        /// <summary>Flexibility lengths of the discontinuities (intensity times L): axial, about y, about z, torsion.</summary>
        [Browsable(false)] public double[] BetaStarX { get; private set; } = new double[0];
        [Browsable(false)] public double[] BetaStarY { get; private set; } = new double[0];
        [Browsable(false)] public double[] BetaStarZ { get; private set; } = new double[0];
        [Browsable(false)] public double[] BetaStarT { get; private set; } = new double[0];

        /// <summary>
        /// Natural coordinates (-1 to 1) of the sections of a frame of that beam theory: Gauss-
        /// Legendre points for the plain theories, Gauss-Lobatto (ends included) for those with
        /// discontinuities between the sections.
        /// </summary>
        public static double[] GetIntegrationMethod(TypeBeamEnum beamTheory)
        {
            bool lobatto = beamTheory == TypeBeamEnum.EulerBernoulli || beamTheory == TypeBeamEnum.FE_GDM;
            return (double[])(lobatto ? GaussLobatto5 : GaussLegendre5).Clone();
        }

        /// <summary>
        /// Abscissae and flexibility lengths of the discontinuities from Xi_beta (fractions of L)
        /// and the intensities Tbeta*; a missing intensity counts as zero.
        /// </summary>
        public void UpdateBetaStar()
        {
            int n = Xi_beta.Length;
            XStar = Xi_beta.Select(x => x * L).ToArray();
            Func<double[], double[]> star = t => Enumerable.Range(0, n).Select(i => i < t.Length ? t[i] * L : 0).ToArray();
            BetaStarX = star(TbetaX);
            BetaStarY = star(TbetaY);
            BetaStarZ = star(TbetaZ);
            BetaStarT = star(TbetaT);
        }

        /// <summary>
        /// Fills the section's shape functions (N, Nrot, B of the twelve modes) at its abscissa.
        /// </summary>
        public void ComputeShapeFunctions(ElasticFrameSection sect)
        {
            double x = sect.Abscissa;
            for (int plane = 0; plane < 2; plane++)
            {
                double[,] c = Inverse(EndMatrix(plane, sect));
                for (int m = 0; m < 4; m++)
                {
                    double v = 0, phi = 0, kappa = 0;
                    // θy = -phi in the x-z plane: its rotation modes take the opposite sign.
                    double s = plane == 1 && m % 2 == 1 ? -1 : 1;
                    for (int k = 0; k < 4; k++)
                    {
                        Basis(k, x, ShearFlexibility(plane, sect), plane == 0 ? BetaStarZ : BetaStarY, out double vk, out double pk, out double kk);
                        v += s * c[k, m] * vk;
                        phi += s * c[k, m] * pk;
                        kappa += s * c[k, m] * kk;
                    }
                    SetPlane(sect, plane, 4 * plane + m, v, phi, kappa);
                }
            }
            for (int m = 0; m < 2; m++)
            {
                Linear(x, BetaStarX, m, out double u, out double eps);
                Linear(x, BetaStarT, m, out double tx, out double twist);
                for (int i = 0; i < 3; i++)
                {
                    sect.N[i, 8 + m] = sect.N[i, 10 + m] = 0;
                    sect.Nrot[i, 8 + m] = sect.Nrot[i, 10 + m] = 0;
                    sect.B[i, 8 + m] = sect.B[i, 10 + m] = 0;
                }
                sect.N[0, 8 + m] = u;
                sect.B[0, 8 + m] = eps;
                sect.Nrot[0, 10 + m] = tx;
            }
        }

        /// <summary>
        /// Displacement (direction 1 = v, 2 = w) at the section's abscissa of the frame with its
        /// ends fixed under the distributed load (Qy1 to Qy2 along y, Qz1 to Qz2 along z), with
        /// bending stiffness EI.
        /// </summary>
        public double ComputeNq(int direction, ElasticFrameSection sect, double EI)
        {
            LoadSolution(direction == 1 ? 0 : direction == 2 ? 1 : Invalid(direction), sect, EI, out double v, out double phi, out double kappa);
            return v;
        }

        /// <summary>
        /// Rotation (2 = θz under the load along y, 1 = θy under the load along z) at the section
        /// of the frame with its ends fixed under the distributed load.
        /// </summary>
        public double ComputeNq_rot(int rotation, ElasticFrameSection sect, double EI)
        {
            LoadSolution(rotation == 2 ? 0 : rotation == 1 ? 1 : Invalid(rotation), sect, EI, out double v, out double phi, out double kappa);
            return rotation == 2 ? phi : -phi;
        }

        /// <summary>
        /// Curvature (2 = κz under the load along y, 1 = κy under the load along z) at the section
        /// of the frame with its ends fixed under the distributed load.
        /// </summary>
        public double ComputeBq(int curvature, ElasticFrameSection sect, double EI)
        {
            LoadSolution(curvature == 2 ? 0 : curvature == 1 ? 1 : Invalid(curvature), sect, EI, out double v, out double phi, out double kappa);
            return curvature == 2 ? kappa : -kappa;
        }

        static int Invalid(int component)
        {
            throw new ArgumentOutOfRangeException(nameof(component), component, "The distributed loads act along y (1) and z (2) only.");
        }

        // Particular solution for the linear load q1 + (q2 - q1) x / L (EI κ'' = q) plus the
        // homogeneous one that brings the end displacements and rotations to zero.
        void LoadSolution(int plane, ElasticFrameSection sect, double EI, out double v, out double phi, out double kappa)
        {
            double q1 = plane == 0 ? Qy1 : Qz1, q2 = plane == 0 ? Qy2 : Qz2;
            double g = ShearFlexibility(plane, sect, EI);
            double[] c = plane == 0 ? BetaStarZ : BetaStarY;
            Particular(sect.Abscissa, q1, q2, EI, g, c, out v, out phi, out kappa);
            Particular(L, q1, q2, EI, g, c, out double vL, out double phiL, out double kL);
            double[,] inv = Inverse(EndMatrix(plane, sect, EI));
            for (int k = 0; k < 4; k++)
            {
                double d = -(inv[k, 2] * vL + inv[k, 3] * phiL);
                Basis(k, sect.Abscissa, g, c, out double vk, out double pk, out double kk);
                v += d * vk;
                phi += d * pk;
                kappa += d * kk;
            }
        }

        void Particular(double x, double q1, double q2, double EI, double g, double[] c, out double v, out double phi, out double kappa)
        {
            double dq = L > 0 ? (q2 - q1) / L : 0;
            Func<double, double> k = s => (q1 * s * s / 2 + dq * s * s * s / 6) / EI;
            kappa = k(x);
            phi = (q1 * x * x * x / 6 + dq * x * x * x * x / 24) / EI;
            v = (q1 * x * x * x * x / 24 + dq * x * x * x * x * x / 120) / EI + g * kappa;
            for (int i = 0; i < XStar.Length && i < c.Length; i++)
            {
                if (x > XStar[i])
                {
                    phi += c[i] * k(XStar[i]);
                    v += c[i] * k(XStar[i]) * (x - XStar[i]);
                }
            }
        }

        // Homogeneous solution k (0 to 3) of a bending plane: displacement, rotation and curvature
        // at x; the curvature is 0, 0, 1, x, the shear adds g·κ' to the slope of the displacement
        // and each discontinuity adds c[i] times the curvature at its abscissa to the rotation.
        void Basis(int k, double x, double g, double[] c, out double v, out double phi, out double kappa)
        {
            switch (k)
            {
                case 0: v = 1; phi = 0; kappa = 0; break;
                case 1: v = x; phi = 1; kappa = 0; break;
                case 2: v = x * x / 2; phi = x; kappa = 1; break;
                default: v = x * x * x / 6 + g * x; phi = x * x / 2; kappa = x; break;
            }
            for (int i = 0; i < XStar.Length && i < c.Length; i++)
            {
                double ki = k == 2 ? 1 : k == 3 ? XStar[i] : 0;
                if (x > XStar[i])
                {
                    phi += c[i] * ki;
                    v += c[i] * ki * (x - XStar[i]);
                }
            }
        }

        // Rows v(0), phi(0), v(L), phi(L) of the four homogeneous solutions.
        double[,] EndMatrix(int plane, ElasticFrameSection sect, double EI = 0)
        {
            double g = EI > 0 ? ShearFlexibility(plane, sect, EI) : ShearFlexibility(plane, sect);
            double[] c = plane == 0 ? BetaStarZ : BetaStarY;
            var a = new double[4, 4];
            for (int k = 0; k < 4; k++)
            {
                Basis(k, 0, g, c, out a[0, k], out a[1, k], out double k0);
                Basis(k, L, g, c, out a[2, k], out a[3, k], out double kL);
            }
            return a;
        }

        // Shear flexibility EI/GA of a plane (0: v, bending about z; 1: w, bending about y), only
        // for the Timoshenko theory and a section with a shear stiffness.
        double ShearFlexibility(int plane, ElasticFrameSection sect, double EI = 0)
        {
            double ga = plane == 0 ? sect.GAy : sect.GAz;
            if (BeamTheory != TypeBeamEnum.Timoshenko || ga <= 0)
                return 0;
            return (EI > 0 ? EI : plane == 0 ? sect.EIz : sect.EIy) / ga;
        }

        static void SetPlane(ElasticFrameSection sect, int plane, int mode, double v, double phi, double kappa)
        {
            for (int i = 0; i < 3; i++)
                sect.N[i, mode] = sect.Nrot[i, mode] = sect.B[i, mode] = 0;
            if (plane == 0)
            {
                sect.N[1, mode] = v;
                sect.Nrot[2, mode] = phi;
                sect.B[2, mode] = kappa;
            }
            else
            {
                sect.N[2, mode] = v;
                sect.Nrot[1, mode] = -phi;
                sect.B[1, mode] = -kappa;
            }
        }

        // Mode m (0: first end, 1: second end) of a field linear between the ends with jumps
        // c[i] times its slope at the discontinuities: value and slope at x.
        void Linear(double x, double[] c, int m, out double value, out double slope)
        {
            double lEff = L, before = x;
            for (int i = 0; i < XStar.Length && i < c.Length; i++)
            {
                lEff += c[i];
                if (x > XStar[i])
                    before += c[i];
            }
            slope = (m == 0 ? -1 : 1) / lEff;
            value = (m == 0 ? 1 : 0) + slope * before;
        }

        static double[,] Inverse(double[,] a)
        {
            int n = a.GetLength(0);
            var m = (double[,])a.Clone();
            var inv = new double[n, n];
            for (int i = 0; i < n; i++)
                inv[i, i] = 1;
            for (int col = 0; col < n; col++)
            {
                int p = col;
                for (int r = col + 1; r < n; r++)
                    if (Math.Abs(m[r, col]) > Math.Abs(m[p, col]))
                        p = r;
                if (Math.Abs(m[p, col]) < 1e-300)
                    throw new InvalidOperationException("The frame has zero length.");
                for (int j = 0; j < n; j++)
                {
                    double t = m[col, j]; m[col, j] = m[p, j]; m[p, j] = t;
                    t = inv[col, j]; inv[col, j] = inv[p, j]; inv[p, j] = t;
                }
                double d = m[col, col];
                for (int j = 0; j < n; j++)
                {
                    m[col, j] /= d;
                    inv[col, j] /= d;
                }
                for (int r = 0; r < n; r++)
                {
                    if (r == col || m[r, col] == 0)
                        continue;
                    double f = m[r, col];
                    for (int j = 0; j < n; j++)
                    {
                        m[r, j] -= f * m[col, j];
                        inv[r, j] -= f * inv[col, j];
                    }
                }
            }
            return inv;
        }
    }
}

namespace Objects.Section
{
    /// <summary>
    /// Elastic section of a frame: its stiffnesses and, once the frame has computed them at its
    /// abscissa, the shape functions of the frame's twelve modes there (N displacements, Nrot
    /// rotations, B deformations; component, mode).
    /// </summary>
    public class ElasticFrameSection : FrameSection
    {
        public double EIy { get; set; }
        public double EIz { get; set; }
        public double GAy { get; set; }
        public double GAz { get; set; }

        [Browsable(false)] public double[,] N { get; } = new double[3, Frame.Modes];
        [Browsable(false)] public double[,] Nrot { get; } = new double[3, Frame.Modes];
        [Browsable(false)] public double[,] B { get; } = new double[3, Frame.Modes];

        public double ReadN(int component, int mode) { return N[component, mode]; }
        public double ReadNrot(int component, int mode) { return Nrot[component, mode]; }
        public double ReadB(int component, int mode) { return B[component, mode]; }
    }
}
