using System;
using System.Linq;
using MatrixManager;
using ModelLibrary;
using Objects;
using UtilityLibrary;
using UtilityLibrary.Matematics;
using UtilityLibrary.Tipi;

namespace SolverRuntime
{
    /// <summary>
    /// Classe di Utilità per la costruizione della matrice delle masse
    /// </summary>
    internal static class MassesMatrixOperation
    {
        /// <summary>
        /// Accumulates each element's weight per direction into the diagonal of p.LS.M, a lumped
        /// mass matrix; with DefaultValues.MassMatrixType CONSISTENT the frames add their
        /// consistent mass matrix instead. N is not read here.
        /// </summary>
        internal static void ComputeMassMatrix(Collections Collection, Program p, int N)
        {
            int i, j, k;
            double Eps = 0.00001;
            double g = Operations.g;
            // inizializzazione della matrice delle masse
            foreach (Quad el in Collection.Quads.Collection.Values)
            {
                // Quads carry seven weight components, while vertices, frames and solids carry
                // six.
                for (j = 0; j < Quad.Dofs; j++)
                {
                    for (i = 0; i < el.Aff[j].N; i++)
                    {
                        // Read_Gdl is one-based; subtracting one gives the zero-based matrix
                        // index.
                        k = el.Aff[j].Read_Gdl(i) - 1;
                        // Weight times the spread factor, divided by g, gives mass; Abs keeps
                        // every contribution non-negative. Example: P = 98.1, alfa = 0.5, g = 9.81
                        // adds 5.0.
                        p.LS.M.Sum(k, k, Math.Abs(el.P[j]*el.Aff[j].Read_Alfa(i)/g));
                    }
                }
            }
            foreach (Vertex el in Collection.Vertices.Collection.Values)
            {
                for (j = 0; j < 6; j++)
                {
                    for (i = 0; i < el.Aff[j].N; i++)
                    {
                        k = el.Aff[j].Read_Gdl(i) - 1;
                        p.LS.M.Sum(k, k, Math.Abs(el.P[j]*el.Aff[j].Read_Alfa(i)/g));
                    }
                }
            }
            foreach (Frame el in Collection.Frames.Collection.Values)
            {
                if (DefaultValues.MassMatrixType == MassMatrixTypeEnum.CONSISTENT)
                {
                    AddConsistentFrameMass(Collection, p, el);
                    continue;
                }
                for (j = 0; j < 6; j++)
                {
                    for (i = 0; i < el.Aff[j].N; i++)
                    {
                        k = el.Aff[j].Read_Gdl(i) - 1;
                        p.LS.M.Sum(k, k, Math.Abs(el.P[j]*el.Aff[j].Read_Alfa(i)/g));
                    }
                }
            }
            foreach (Solid el in Collection.Solids.Collection.Values)
            {
                for (j = 0; j < 6; j++)
                {
                    for (i = 0; i < el.Aff[j].N; i++)
                    {
                        k = el.Aff[j].Read_Gdl(i) - 1;
                        p.LS.M.Sum(k, k, Math.Abs(el.P[j] * el.Aff[j].Read_Alfa(i) / g));
                    }
                }
            }
            // Controllo presenza eventuali termini nulli sulla diagonale principale della matrice delle masse
            for (i = 0; i < p.LS.N; i++)
            {
                // Diagonal terms below Eps receive Eps added, so no diagonal mass stays near zero
                // for the dynamic analysis.
                if (Math.Abs(p.LS.M.Read(i, i)) < Eps)
                {
                    p.LS.M.Sum(i, i, Eps);
                }
            }
        }

        /// <summary>
        /// Consistent mass matrix of a frame of mass m = P[0]/g and length L (Euler-Bernoulli
        /// beam): axial and torsional terms m/6 [2 1; 1 2] (torsion times the squared polar radius
        /// of gyration of its section), bending m/420 [156 22L 54 -13L; ...] in the planes e1-e2
        /// and e1-e3; turned from the frame's axes to the global ones and added on the DOFs of
        /// its nodes.
        /// </summary>
        private static void AddConsistentFrameMass(Collections c, Program p, Frame el)
        {
            double m = el.P[0] / Operations.g, L = el.Length[0], E, G, A, Iy, Iz, J;
            double r2 = Solving.Structure.FrameProperties(c, el, out E, out G, out A, out Iy, out Iz, out J) && A > 0 ? (Iy + Iz) / A : 0;
            var ml = new double[12, 12];
            foreach (int[] d in new[] { new[] { 0, 6 }, new[] { 3, 9 } })
            {
                double f = d[0] == 0 ? m : m * r2;
                ml[d[0], d[0]] = ml[d[1], d[1]] = f / 3;
                ml[d[0], d[1]] = ml[d[1], d[0]] = f / 6;
            }
            double[,] b = { { 156, 22 * L, 54, -13 * L }, { 22 * L, 4 * L * L, 13 * L, -3 * L * L }, { 54, 13 * L, 156, -22 * L }, { -13 * L, -3 * L * L, -22 * L, 4 * L * L } };
            int[][] planes = { new[] { 1, 5, 7, 11 }, new[] { 2, 4, 8, 10 } };
            for (int q = 0; q < 2; q++)
                for (int r = 0; r < 4; r++)
                    for (int s = 0; s < 4; s++)
                        ml[planes[q][r], planes[q][s]] = m / 420 * b[r, s] * (q == 1 && (r % 2 != s % 2) ? -1 : 1);
            Microsoft.Xna.Framework.Vector3[] e = { el.ReferenceSystem.e1, el.ReferenceSystem.e2, el.ReferenceSystem.e3 };
            Func<int, int, double> t = (r, s) => r / 3 != s / 3 ? 0 : new double[] { e[r % 3].X, e[r % 3].Y, e[r % 3].Z }[s % 3];
            AfferenceMatrix[] aff = ModelManager.DisplacementMap(c, el);
            for (int a = 0; a < 12; a++)
                for (int bb = 0; bb < 12; bb++)
                {
                    double mg = 0;
                    for (int r = 0; r < 12; r++)
                        for (int s = 0; s < 12; s++)
                            mg += t(r, a) * ml[r, s] * t(s, bb);
                    for (int i = 0; i < aff[a].N; i++)
                        for (int j = 0; j < aff[bb].N; j++)
                            p.LS.M.Sum(aff[a].Read_Gdl(i) - 1, aff[bb].Read_Gdl(j) - 1, aff[a].Read_Alfa(i) * aff[bb].Read_Alfa(j) * mg);
                }
        }
    }
}
