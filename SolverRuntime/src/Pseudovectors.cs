/*
 * Builds mass-weighted vectors for the model's degrees of freedom by walking quads, vertices,
 * solids, fibers and the unrestrained independent constraint nodes. For each direction, every
 * element's Aff entry maps a 1-based global index (Read_Gdl) to a coefficient (Read_Alfa), and
 * these are assembled into one global vector. The ComputePseudovector overloads multiply that
 * vector by p.LS.M and return per-direction products and scalar totals.
 * ComputePhiTriangolareInversa builds a height-proportional profile scaled against a given matrix,
 * and ComputeUmax scans p.LS.GetX against per-direction vectors. LoadVectorQuad adds one quad's
 * weight terms into three caller-owned vectors.
 */
using MatrixManager;
using ModelLibrary;
using Objects;
using System;
using System.Linq;
using SolverRuntime.Analyses;
using Microsoft.Xna.Framework;
using Objects.Analyses;
using SolverRuntime.StrategyPattern.Context;
using Objects.ComputationalElements;
using UtilityLibrary.Matematics;
using UtilityLibrary;
using Materials = Objects.Material;
using Masonry = Objects.Material.MasonryMaterial;
using ModelLibrary.MacroKernel.MacroMath;
using SolverRuntime.Solving;
using UtilityLibrary.Tipi;
using SolverRuntime.SparseEigen;

namespace SolverRuntime
{
    /// <summary>
    /// Computing methods
    /// </summary>
    static class Pseudovectors
    {
        /// <summary>
        /// Compute pseudovector
        /// </summary>
        /// <param name="p"></param>
        /// <param name="Collection"></param>
        /// <param name="N"></param>
        /// <param name="M_ex"></param>
        /// <param name="M_ey"></param>
        /// <param name="M_ez"></param>
        /// <param name="Umax"></param>
        /// <param name="MasseTot"></param>
        internal static void ComputePseudovector(Program p, Collections Collection, int N, out Vector M_ex, out Vector M_ey, out Vector M_ez, out Vector Umax, out double[] MasseTot)
        {
            // One counter is shared by every inner loop below; each for statement resets it to 0,
            // so no value carries over between loops.
            int k;

            /// total masses array
            MasseTot = new double[3];

            /// forces vectors in x,y and z
            M_ex = new Vector(N);
            M_ey = new Vector(N);
            M_ez = new Vector(N);

            /// maximum displacement in x,y and z
            Umax = new Vector(3);

            /// vector of rigid motion used to compute the pseudo-vector
            Vector u = new Vector(N);

            // for each translation
            for (int i = 0; i < 3; i++)
            {
                // on all quads
                foreach (Quad q in Collection.Quads.Collection.Values)
                {
                    // on each node in X, Y or Z translation
                    for (k = 0; k < q.Aff[i].N; k++)
                    {
                        // global DOF to place vector
                        int j = q.Aff[i].Read_Gdl(k) - 1;
                        // set 
                        u[j] += q.Aff[i].Read_Alfa(k);
                    }
                }
                // Entries are added with +=, so a global index reached by several elements sums
                // their coefficients; for example, two elements each giving 1.0 on Read_Gdl 5
                // leave u[4] = 2.0.
                foreach (Vertex v in Collection.Vertices.Collection.Values)
                {
                    for (k = 0; k < v.Aff[i].N; k++)
                    {
                        // Read_Gdl values are 1-based and turned into 0-based indices of u, so
                        // they must lie in 1..N for the vector sized N.
                        int j = v.Aff[i].Read_Gdl(k) - 1;

                        u[j] += v.Aff[i].Read_Alfa(k);
                    }
                }
                foreach (Solid s in Collection.Solids.Collection.Values)
                {
                    for (k = 0; k < s.Aff[i].N; k++)
                    {
                        int j = s.Aff[i].Read_Gdl(k) - 1;
                        u[j] += s.Aff[i].Read_Alfa(k);
                    }
                }
                foreach (Fiber f in Collection.Fibers.Collection.Values)
                {
                    for (k = 0; k < f.Aff[i].N; k++)
                    {
                        int j = f.Aff[i].Read_Gdl(k) - 1;
                        u[j] += f.Aff[i].Read_Alfa(k);
                    }
                }
                foreach (NodeC n in Collection.NodeC.Collection.Values)
                {
                    // Only constraint nodes that are not restrained and are marked independent
                    // contribute; the other node kinds are taken without any filter.
                    if (!n.IsRestrained() && n.IsIndipendent)
                        for (k = 0; k < n.Aff[i].N; k++)
                        {
                            int j = n.Aff[i].Read_Gdl(k) - 1;
                            u[j] += n.Aff[i].Read_Alfa(k);
                        }
                }
                // The switch sends the vector assembled for direction i into the matching output
                // (0 to X, 1 to Y, 2 to Z) and adds the scalar FtotX ^ u style product into
                // MasseTot[i].
                switch (i)
                {
                    case 0:
                        Vector FtotX = p.LS.M.MultiplyVector(u);
                        // M_ex starts as a new vector and receives exactly one addition, so the +=
                        // here leaves the product of p.LS.M and u unchanged.
                        M_ex += FtotX;
                        MasseTot[0] += FtotX ^ u;
                        break;
                    case 1:
                        Vector FtotY = p.LS.M.MultiplyVector(u);
                        M_ey += FtotY;
                        MasseTot[1] += FtotY ^ u;
                        break;
                    case 2:
                        Vector FtotZ = p.LS.M.MultiplyVector(u);
                        M_ez += FtotZ;
                        MasseTot[2] += FtotZ ^ u;
                        break;
                }
                // Umax[i] keeps the largest |GetX(k) * u[k]| over all N entries; for example, GetX
                // values 0.002 and -0.005 with u = 1 give 0.005. Afterwards u is zeroed, so the
                // next direction does not build on this one.
                for (k = 0; k < N; k++)
                {
                    Umax[i] = Math.Max(Umax[i], Math.Abs(p.LS.GetX(k) * u[k]));

                }
                /// inizializzazione del vettore della massa
                u.Zero();
            }
            // eliminato vettore utile per calcolo massa
            u = null;
        }

        /// <summary>
        /// Compute pseudovector
        /// </summary>
        /// <param name="p"></param>
        /// <param name="Collection"></param>
        /// <param name="N"></param>
        /// <param name="M_ex"></param>
        /// <param name="M_ey"></param>
        /// <param name="M_ez"></param>
        /// <param name="ex"></param>
        /// <param name="ey"></param>
        /// <param name="ez"></param>
        /// <param name="MasseTot"></param>
        internal static void ComputePseudovector(Program p, Collections Collection, int N, out Vector M_ex, out Vector M_ey, out Vector M_ez, out Vector ex, out Vector ey, out Vector ez, out Vector MasseTot)
        {
            /// total masses array
            MasseTot = new Vector(3);

            /// forces vectors in x,y and z
            M_ex = new Vector(N);
            // These outputs, and ex/ey/ez below, are assigned before the loop because out
            // parameters must be definitely assigned, and the compiler cannot prove that the
            // switch cases run.
            M_ey = new Vector(N);
            M_ez = new Vector(N);

            ex = new Vector(N);
            ey = new Vector(N);
            ez = new Vector(N);

            int k;
            Vector u = new Vector(N);
            for (int i = 0; i < 3; i++)
            {
                foreach (Quad q in Collection.Quads.Collection.Values)
                {
                    // Math.Min(1, N) reads at most the first Aff entry of each element. Because
                    // u[j] is assigned rather than summed, a global index shared by several
                    // elements keeps the last value written, unlike the += in the first overload.
                    for (k = 0; k < Math.Min(1, q.Aff[i].N); k++)
                    {
                        int j = q.Aff[i].Read_Gdl(k) - 1;
                        u[j] = q.Aff[i].Read_Alfa(k);
                    }
                }
                foreach (Vertex v in Collection.Vertices.Collection.Values)
                {
                    for (k = 0; k < Math.Min(1, v.Aff[i].N); k++)
                    {
                        int j = v.Aff[i].Read_Gdl(k) - 1;
                        u[j] = v.Aff[i].Read_Alfa(k);
                    }
                }
                foreach (Solid s in Collection.Solids.Collection.Values)
                {
                    for (k = 0; k < Math.Min(1, s.Aff[i].N); k++)
                    {
                        int j = s.Aff[i].Read_Gdl(k) - 1;
                        u[j] = s.Aff[i].Read_Alfa(k);
                    }
                }
                foreach (Fiber f in Collection.Fibers.Collection.Values)
                {
                    for (k = 0; k < Math.Min(1, f.Aff[i].N); k++)
                    {
                        int j = f.Aff[i].Read_Gdl(k) - 1;
                        u[j] = f.Aff[i].Read_Alfa(k);
                    }
                }
                foreach (NodeC n in Collection.NodeC.Collection.Values)
                {
                    // The same filter as the first overload applies: restrained or dependent
                    // constraint nodes are skipped.
                    if (!n.IsRestrained() && n.IsIndipendent)
                        for (k = 0; k < Math.Min(1, n.Aff[i].N); k++)
                        {
                            int j = n.Aff[i].Read_Gdl(k) - 1;
                            u[j] = n.Aff[i].Read_Alfa(k);
                        }
                }
                switch (i)
                {
                    case 0:
                        // ex is built from u before u is zeroed at the end of this iteration, and
                        // M_ex is replaced by the product of p.LS.M and u.
                        ex = new Vector(u);
                        M_ex = p.LS.M.MultiplyVector(u);
                        // Index 0 uses = while indexes 1 and 2 use += on entries that start at
                        // zero. Each entry is written once, so the results are the same.
                        MasseTot[i] = M_ex ^ u;
                        break;
                    case 1:
                        ey = new Vector(u);
                        M_ey = p.LS.M.MultiplyVector(u);
                        MasseTot[1] += M_ey ^ u;
                        break;
                    case 2:
                        ez = new Vector(u);
                        M_ez = p.LS.M.MultiplyVector(u);
                        MasseTot[2] += M_ez ^ u;
                        break;
                }
                // Clearing u keeps direction i+1 from seeing the coefficients written for
                // direction i.
                u.Zero();
            }
        }

        /// <summary>
        /// Compute the TRIANGULAR INVERSE PROFILE phi used for the seismic loading,
        /// normalized with respect to the mass matrix M so that phi^T M phi = 1.
        ///
        /// The triangular inverse profile:
        /// - Lowest nodes (z=z_0): phi = 0
        /// - Highest nodes (z=z_n): phi = 1
        /// - Intermediate: linear interpolation
        /// - phi = (z_s - z_0) / (z_n - z_0), multiplied by the analysis direction component
        /// </summary>
        /// <param name="an">The analysis containing direction information</param>
        /// <param name="M">The mass matrix</param>
        /// <param name="phi">The output triangular inverse profile vector</param>
        internal static void ComputePhiTriangolareInversa(Objects.Analyses.Analysis an, SparseMatrix M, out Vector phi)
        {
            // Data comes from the Model instance, not from parameters; phi is sized by its GDL
            // count, so every Read_Gdl must fall in 1..GDL.
            var collection = Model.GetIstance();
            Vector3 dirAn = an.GetDirection();
            int numGdl = collection.GDL;

            phi = new Vector(numGdl);

            /// Get min and max Z coordinates for height normalization
            float Zmin = collection.Collections.Nodes.Collection.Values.Min(o => o.Z);
            // Heights span all nodes. An empty node collection makes Min/Max throw
            // InvalidOperationException. If every node has the same Z, the division in phiTau is
            // 0/0 or x/0 in float arithmetic and yields NaN or infinity.
            float Zmax = collection.Collections.Nodes.Collection.Values.Max(o => o.Z);

            /// Helper function to get direction component as double
            double getDirAn(int dir)
            {
                // Index 0 selects X, 1 selects Y, and any other value selects Z.
                switch (dir)
                {
                    case 0: return dirAn.X;
                    case 1: return dirAn.Y;
                    default: return dirAn.Z;
                }
            }

            /// Calculate triangular inverse profile value at node
            /// phiTau(G, dir) = (z_s - z_0) / (z_n - z_0) * direction_component
            double phiTau(Vector3 G, int dir)
            {
                // Example: Zmin = 0, Zmax = 10, G.Z = 4 and dirAn.X = 1 give 0.4 for i = 0; the
                // highest nodes get the full direction component and the lowest get 0.
                return (G.Z - Zmin) / (Zmax - Zmin) * getDirAn(dir);
            }

            int k;
            /// Loop over all translational DOF directions (X, Y, Z)
            for (int i = 0; i < 3; i++)
            {
                /// Assemble phi vector by visiting all node-finite elements
                /// Using the affinity (transformation) matrix: phi = Ti * phi
                /// where Ti maps local DOFs to global DOFs

                foreach (Quad q in collection.Collections.Quads.Collection.Values)
                {
                    // Each Aff entry adds its coefficient times the profile value at the element's
                    // G, so coefficients from several elements on one index accumulate.
                    for (k = 0; k < q.Aff[i].N; k++)
                    {
                        int gdl = q.Aff[i].Read_Gdl(k) - 1; /// 0-based index
                        phi[gdl] += q.Aff[i].Read_Alfa(k) * phiTau(q.G, i);
                    }
                }

                foreach (Vertex v in collection.Collections.Vertices.Collection.Values)
                {
                    for (k = 0; k < v.Aff[i].N; k++)
                    {
                        int gdl = v.Aff[i].Read_Gdl(k) - 1;
                        phi[gdl] += v.Aff[i].Read_Alfa(k) * phiTau(v.G, i);
                    }
                }

                foreach (Solid s in collection.Collections.Solids.Collection.Values)
                {
                    for (k = 0; k < s.Aff[i].N; k++)
                    {
                        int gdl = s.Aff[i].Read_Gdl(k) - 1;
                        phi[gdl] += s.Aff[i].Read_Alfa(k) * phiTau(s.G, i);
                    }
                }

                foreach (Fiber f in collection.Collections.Fibers.Collection.Values)
                {
                    for (k = 0; k < f.Aff[i].N; k++)
                    {
                        int gdl = f.Aff[i].Read_Gdl(k) - 1;
                        phi[gdl] += f.Aff[i].Read_Alfa(k) * phiTau(f.G, i);
                    }
                }

                foreach (NodeC n in collection.Collections.NodeC.Collection.Values)
                {
                    if (!n.IsRestrained() && n.IsIndipendent)
                    {
                        for (k = 0; k < n.Aff[i].N; k++)
                        {
                            int gdl = n.Aff[i].Read_Gdl(k) - 1;
                            // Constraint nodes use the point of their node instead of a G
                            // property, and they are filtered the same way as in the pseudovector
                            // methods.
                            phi[gdl] += n.Aff[i].Read_Alfa(k) * phiTau(n.node.Point, i);
                        }
                    }
                }
            }

            /// Normalize the profile: φ = φ / sqrt(φ^T M φ)
            double normMPhi = phi ^ M.MultiplyVector(phi);
            // Scaling by 1/sqrt(phi ^ M·phi) gives the profile unit size in that product; for
            // example, a value of 4 scales phi by 0.5. If phi is all zero, the value is 0 and the
            // scale becomes infinite.
            phi.Multiply(1.0 / Math.Sqrt(normMPhi));
        }

        /// <summary>
        /// This method computes the maximum displacement for each translational direction
        /// </summary>
        internal static void ComputeUmax(Program p, Collections Collection, int N, Vector ex, Vector ey, Vector ez, out Vector Umax)
        {
            // Each component becomes the largest |GetX(k) * e[k]| over k < N, which is the same
            // scan as in the first overload. It can take the ex, ey and ez returned by the second
            // overload.
            Umax = new Vector(3);
            for (int i = 0; i < 3; i++)
            {
                Vector e;
                switch (i)
                {
                    case 0: e = ex; break;
                    case 1: e = ey; break;
                    // The loop only reaches i = 2 here, so default always picks ez.
                    default: e = ez; break;
                }

                // N must not exceed the length of e or the range that GetX accepts.
                for (int k = 0; k < N; k++)
                {
                    Umax[i] = Math.Max(Umax[i], Math.Abs(p.LS.GetX(k) * e[k]));
                }
            }

        }

        /// <summary>
        /// Adds to MRx, MRy and MRz without clearing them, so a caller can accumulate several
        /// quads; the vectors must cover every Read_Gdl in q.Aff.
        /// </summary>
        public static void LoadVectorQuad(Collections Collection, Quad q, ref Vector MRx, ref Vector MRy, ref Vector MRz)
        {
            double[] PrCar = new double[3];
            double g = Operations.g;

            // The template under q.MaterialKey is cast with as, so a template that is not a
            // MasonryMaterial gives null and reading w throws NullReferenceException.
            double peso_temp = Convert.ToDouble((Collection.Templates[q.MaterialKey] as Masonry).w);


            // The array holds four nodes: more than four keys overflows it, and fewer leave null
            // slots that make the loop at 416 throw.
            Node[] ListaNodi = new Node[4];
            #region calcolo peso verticale quadrilatero
            for (int i = 0; i < q.NodeKeys.Length; i++)
            {
                ListaNodi[i] = Collection.Nodes.Collection[q.NodeKeys[i]].GetAs<Node>();
            }
            Vector3[] pnt = new Vector3[4];

            for (int i = 0; i < 4; i++)
            {
                pnt[i] = ListaNodi[i].Point;
            }

            // G_m, computed from the four points, is passed to ShapeFunction together with the
            // points.
            Vector3 G_m = Operations.ComputeG(pnt);
            double[] Shapef_X = new double[4];
            double[] Shapef_Y = new double[4];

            // Builds four in-plane coordinates from side lengths and angles: points 1 and 2 lie on
            // y = 0 at ±L0/2, point 3 is offset from point 2 by side 1, and point 4 from point 1
            // by side 3. Example: L0 = 2, L1 = L3 = 1, Cos = 0, Sin = 1 give (-1,0), (1,0), (1,1),
            // (-1,1).
            Shapef_X[0] = -Convert.ToDouble(q.Length[0]) / 2;
            Shapef_X[1] = Convert.ToDouble(q.Length[0]) / 2;
            Shapef_X[2] = Convert.ToDouble(q.Length[0]) / 2 - Convert.ToDouble(q.Length[1]) * Convert.ToDouble(q.Cos[1]);
            Shapef_X[3] = -Convert.ToDouble(q.Length[0]) / 2 + Convert.ToDouble(q.Length[3]) * Convert.ToDouble(q.Cos[0]);

            Shapef_Y[0] = 0;
            Shapef_Y[1] = 0;
            Shapef_Y[2] = Convert.ToDouble(q.Length[1]) * Convert.ToDouble(q.Sin[1]);
            Shapef_Y[3] = Convert.ToDouble(q.Length[3]) * Convert.ToDouble(q.Sin[0]);

            double[] funz_forma_1 = default, funz_forma_2 = default, funz_forma_3 = default, funz_forma_4 = default;     /// funzioni di forma del quadrilatero nelle 4 direzioni
            double[] funz_forma_1n = default, funz_forma_2n = default, funz_forma_3n = default, funz_forma_4n = default; /// funzioni di forma derivate nelle 4 direzioni

            // Runs once per Aff direction j. ShapeFunction fills the eight arrays through ref with
            // directionAnalysis fixed at -1, and the weight terms then go to every index of that
            // direction.
            for (int j = 0; j < q.Aff.Count; j++)
            {
                int directionAnalysis = -1;

                q.ShapeFunction(j, directionAnalysis, pnt, G_m, ref funz_forma_1, ref funz_forma_2,
                    ref funz_forma_3, ref funz_forma_4,
                    ref funz_forma_1n, ref funz_forma_2n,
                    ref funz_forma_3n, ref funz_forma_4n);

                double p6, p7, p8, p9, pA, pB, pC, pD, pE, pF, pG, pH, pI, pL, pM, pN, pO, pP, pQ;
                // Each p term is a four-value combination divided by 4, either the plain sum or
                // one of the sign patterns (+ - + -), (+ + - -), (+ - - +), taken over
                // thicknesses, shape-function components or the local coordinates above.
                p6 = (q.Thickness[0] + q.Thickness[1] - q.Thickness[2] - q.Thickness[3]) / 4;
                p7 = (q.Thickness[0] - q.Thickness[1] + q.Thickness[2] - q.Thickness[3]) / 4;
                p8 = (funz_forma_1[2] - funz_forma_2[2] + funz_forma_3[2] - funz_forma_4[2]) / 4;
                p9 = (funz_forma_1[2] + funz_forma_2[2] - funz_forma_3[2] - funz_forma_4[2]) / 4;
                pA = (funz_forma_1[1] - funz_forma_2[1] + funz_forma_3[1] - funz_forma_4[1]) / 4;
                pB = (funz_forma_1[1] + funz_forma_2[1] - funz_forma_3[1] - funz_forma_4[1]) / 4;
                pC = (funz_forma_1[2] + funz_forma_2[2] + funz_forma_3[2] + funz_forma_4[2]) / 4;
                pD = (funz_forma_1[0] - funz_forma_2[0] + funz_forma_3[0] - funz_forma_4[0]) / 4;
                pE = (funz_forma_1[0] + funz_forma_2[0] - funz_forma_3[0] - funz_forma_4[0]) / 4;
                pF = (funz_forma_1[1] + funz_forma_2[1] + funz_forma_3[1] + funz_forma_4[1]) / 4;
                pG = (funz_forma_1[0] + funz_forma_2[0] + funz_forma_3[0] + funz_forma_4[0]) / 4;
                pH = (funz_forma_1[2] - funz_forma_2[2] - funz_forma_3[2] + funz_forma_4[2]) / 4;
                pI = (funz_forma_1[1] - funz_forma_2[1] - funz_forma_3[1] + funz_forma_4[1]) / 4;
                pL = (funz_forma_1[0] - funz_forma_2[0] - funz_forma_3[0] + funz_forma_4[0]) / 4;
                pM = (q.Thickness[0] - q.Thickness[1] - q.Thickness[2] + q.Thickness[3]) / 4;
                pN = (q.Thickness[0] + q.Thickness[1] + q.Thickness[2] + q.Thickness[3]) / 4;
                pO = (Shapef_Y[0] - Shapef_Y[1] + Shapef_Y[2] - Shapef_Y[3]) / 4;
                pP = (Shapef_X[0] - Shapef_X[1] + Shapef_X[2] - Shapef_X[3]) / 4;
                pQ = (Shapef_Y[0] - Shapef_Y[1] - Shapef_Y[2] + Shapef_Y[3]) / 4;
                double pR = (Shapef_Y[0] + Shapef_Y[1] - Shapef_Y[2] - Shapef_Y[3]) / 4;
                double pS = (Shapef_X[0] - Shapef_X[1] - Shapef_X[2] + Shapef_X[3]) / 4;
                double pT = (Shapef_X[0] + Shapef_X[1] - Shapef_X[2] - Shapef_X[3]) / 4;
                // p23, p23a and p23b are cross products of the coordinate combinations, and p243
                // mixes them with thickness terms; all three PrCar rows below reuse them.
                double p23 = pP * pR - pT * pO;
                double p23a = pS * pO - pP * pQ;
                double p23b = pS * pR - pT * pQ;
                double p243 = p23a * pN + p23b * pM;
                // The three rows share one expression and differ only in the shape-function
                // component: pD, pE, pG, pL come from component 0, pA, pB, pF, pI from component
                // 1, and p8, p9, pC, pH from component 2.
                PrCar[0] = 4 * (p23b * pE + p23 * pG) * p6 / 3 + 4 * p243 * pL / 3 + 4 * (p23a * pE + p23b * pD + p23 * pL) * p7 /
                    9 + 4 * p23a * pD * p6 / 9 + 4 * p23a * pG * pM / 9 + 4 * p23b * pG * pN + 4 * p23 * pD * pM / 9 + 4 * p23 * pE * pN / 3;
                PrCar[1] = 4 * (p23b * pB + p23 * pF) * p6 / 3 + 4 * p243 * pI / 3 + 4 * (p23a * pB + p23b * pA + p23 * pI) * p7 /
                    9 + 4 * p23a * pA * p6 / 9 + 4 * p23a * pF * pM / 9 + 4 * p23b * pF * pN + 4 * p23 * pA * pM / 9 + 4 * p23 * pB * pN / 3;
                PrCar[2] = 4 * (p23b * p9 + p23 * pC) * p6 / 3 + 4 * p243 * pH / 3 + 4 * (p23a * p9 + p23b * p8 + p23 * pH) * p7 /
                    9 + 4 * p23a * p8 * p6 / 9 + 4 * p23a * pC * pM / 9 + 4 * p23b * pC * pN + 4 * p23 * p8 * pM / 9 + 4 * p23 * p9 * pN / 3;

                // Each Aff entry adds peso_temp * PrCar / Operations.g at index Read_Gdl - 1 in
                // all three vectors; for example, peso_temp = 18, PrCar[2] = 0.5 and Operations.g
                // = 9.81 add about 0.917 to MRz.
                if (q.Aff[j].N > 0)
                {
                    for (int k = 0; k < q.Aff[j].N; k++)
                    {
                        int gdl = q.Aff[j].Read_Gdl(k) - 1;
                        MRx[gdl] += peso_temp * PrCar[0] / g; /// forza vin in base al peso proprio per ogni spostamento del m
                        MRy[gdl] += peso_temp * PrCar[1] / g; /// forza vin in base al peso proprio per ogni spostamento del m
                        MRz[gdl] += peso_temp * PrCar[2] / g; /// forza vin in base al peso proprio per ogni spostamento del m

                    }
                }

            }
            #endregion

        }
    }
}
