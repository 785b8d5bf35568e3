using System;
using System.Linq;
using ModelLibrary;
using Objects;
using UtilityLibrary.Matematics;

namespace SolverRuntime
{
    /// <summary>
    /// Classe di Utilità per la costruizione della matrice delle masse
    /// </summary>
    internal static class MassesMatrixOperation
    {
        /// <summary>
        /// Accumulates each element's weight per direction into the diagonal of p.LS.M; only
        /// diagonal terms are written, so the result is a lumped mass matrix. N is not read here.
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
                for (j = 0; j < 7; j++)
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
    }
}
