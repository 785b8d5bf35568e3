using System;
using System.Collections.Generic;
using System.Linq;
using MatrixManager;
using Microsoft.Xna.Framework;
using ModelLibrary;
using Objects;
using Objects.ElementStates;
using Objects.Material;
using Objects.ComputationalElements;
using SolverRuntime.SparseEigen;

namespace SolverRuntime
{
    /// <summary>
    /// The computational model on the solver's side: numbers the global DOFs (the afference
    /// lists Aff of every element), keeps the elements on each DOF (AffElements), builds the
    /// mass matrix and the modal values of a mode.
    /// </summary>
    internal static class ModelManager
    {
        /// <summary>The elements whose displacements involve each global DOF (0-based).</summary>
        internal static List<ComputationalElement>[] AffElements = new List<ComputationalElement>[0];

        /// <summary>
        /// Numbers the DOFs of the model: six per free node (its unrestrained translations and
        /// rotations; a node tied to a master moves with it rigidly), six per rigid element
        /// (quad, vertex, solid) less those its restraints fix, and the seventh of a quad whose
        /// own spring governs it. Frames and fibers spread their weights half on each
        /// node. Sets up the program's system, displacements and structure; returns the count.
        /// </summary>
        internal static int Init(Program p, Model model)
        {
            Collections c = model.Collections;
            int n = 0;
            foreach (NodeC node in c.NodeC.Collection.Values)
            {
                node.node = c.Nodes.Get(node.Key);
                if (node.Status == null)
                    node.Status = new ElementState(node.Key, 6);
            }
            foreach (NodeC node in c.NodeC.Collection.Values.Where(o => o.IsIndipendent))
                for (int j = 0; j < 6; j++)
                {
                    node.Aff[j] = new AfferenceMatrix();
                    if (!node.Restrained[j])
                        node.Aff[j].Add(++n, 1.0);
                }
            foreach (NodeC node in c.NodeC.Collection.Values.Where(o => !o.IsIndipendent))
                RigidLink(node, c.NodeC.Get(node.MasterKey));
            foreach (ComputationalElement el in RigidElements(c))
            {
                el.SetGeometry(Nodes(c, el), false, true);
                bool[] fixedDofs = FixedDofs(c, el);
                for (int j = 0; j < el.Aff.Count; j++)
                {
                    el.Aff[j] = new AfferenceMatrix();
                    if (!(j < 6 ? fixedDofs[j] : fixedDofs.All(f => f) || !(el is Quad q && q.Spring != null)))
                        el.Aff[j].Add(++n, 1.0);
                }
            }
            foreach (ComputationalElement el in c.Frames.Collection.Values.Cast<ComputationalElement>().Concat(c.Fibers.Collection.Values))
            {
                el.SetGeometry(Nodes(c, el), false, true);
                NodeC[] nodes = el.NodeKeys.Select(k => c.NodeC.Get(k)).ToArray();
                for (int j = 0; j < 6; j++)
                {
                    el.Aff[j] = new AfferenceMatrix();
                    foreach (NodeC node in nodes)
                        for (int i = 0; i < node.Aff[j].N; i++)
                            el.Aff[j].Add(node.Aff[j].Read_Gdl(i), 0.5 * node.Aff[j].Read_Alfa(i));
                }
            }
            foreach (Truss truss in c.Truss.Collection.Values)
                truss.SetGeometry(Nodes(c, truss), false, true);
            ComputeWeights(c);

            AffElements = new List<ComputationalElement>[n];
            for (int i = 0; i < n; i++)
                AffElements[i] = new List<ComputationalElement>();
            foreach (ComputationalElement el in ComputationalElements(c))
                foreach (AfferenceMatrix aff in DisplacementMap(c, el))
                    for (int i = 0; i < aff.N; i++)
                        if (!AffElements[aff.Read_Gdl(i) - 1].Contains(el))
                            AffElements[aff.Read_Gdl(i) - 1].Add(el);

            model.GDL = n;
            p.LS = new LinearSystem(n);
            p.U = new Vector(n);
            p.V = new Vector(n);
            p.InitErrorDof();
            p.Structure = new Solving.Structure(c, n);
            foreach (ComputationalElement el in p.Structure.LeftOut)
                p.LogAnalysisEvent_RaiseEvent(el.TypeElem + " " + el.Key + ": left out of the stiffness (no section and material known, or no elements to join)");
            return n;
        }

        /// <summary>
        /// A node tied to its master: same rotations, translations u = u_m + θ_m × r with r from
        /// the master to the node.
        /// </summary>
        private static void RigidLink(NodeC node, NodeC master)
        {
            Vector3 r = node.node.Point - master.node.Point;
            double[] d = { r.X, r.Y, r.Z };
            for (int j = 0; j < 6; j++)
            {
                node.Aff[j] = new AfferenceMatrix();
                Add(node.Aff[j], master.Aff[j], 1.0);
            }
            // (θ × r)_x = θy rz - θz ry, (θ × r)_y = θz rx - θx rz, (θ × r)_z = θx ry - θy rx
            for (int j = 0; j < 3; j++)
            {
                Add(node.Aff[j], master.Aff[3 + (j + 1) % 3], d[(j + 2) % 3]);
                Add(node.Aff[j], master.Aff[3 + (j + 2) % 3], -d[(j + 1) % 3]);
            }
        }

        /// <summary>
        /// Translations and rotations of a rigid element fixed by the restraints on it (on the
        /// element, or on two or more of its nodes: an edge on a line restraint); with all six fixed,
        /// a quad's seventh DOF is fixed too.
        /// </summary>
        private static bool[] FixedDofs(Collections c, ComputationalElement el)
        {
            bool[] fixedDofs = new bool[6];
            foreach (Restraint r in c.Restraints.Collection.Values)
                if ((r.ParentKey == el.Key && r.ParentTypeElement == el.TypeElem) || (r.NodeKeys.Length > 1 && r.NodeKeys.All(k => el.NodeKeys.Contains(k))))
                    for (int j = 0; j < 6; j++)
                        fixedDofs[j] |= r.Restrained[j];
            return fixedDofs;
        }

        private static List<Node> Nodes(Collections c, ComputationalElement el)
        {
            return el.NodeKeys.Select(k => c.Nodes.Get(k)).ToList();
        }

        private static void Add(AfferenceMatrix to, AfferenceMatrix from, double factor)
        {
            if (factor == 0.0)
                return;
            for (int i = 0; i < from.N; i++)
                to.Add(from.Read_Gdl(i), factor * from.Read_Alfa(i));
        }

        internal static IEnumerable<ComputationalElement> RigidElements(Collections c)
        {
            return c.Quads.Collection.Values.Cast<ComputationalElement>()
                .Concat(c.Vertices.Collection.Values)
                .Concat(c.Solids.Collection.Values);
        }

        /// <summary>The elements whose weights make the masses (as MassesMatrixOperation reads them).</summary>
        internal static IEnumerable<ComputationalElement> MassElements(Collections c)
        {
            return RigidElements(c).Concat(c.Frames.Collection.Values);
        }

        internal static IEnumerable<ComputationalElement> ComputationalElements(Collections c)
        {
            return RigidElements(c).Concat(c.NodeC.Collection.Values)
                .Concat(c.Frames.Collection.Values).Concat(c.Fibers.Collection.Values).Concat(c.Truss.Collection.Values);
        }

        /// <summary>
        /// How the generalized displacements of an element follow from the global ones: the
        /// element's own afference lists, or for the elements between two nodes (frames, fibers:
        /// translations and rotations; trusses: translations) those of their nodes.
        /// </summary>
        internal static AfferenceMatrix[] DisplacementMap(Collections c, ComputationalElement el)
        {
            if (el is Frame || el is Fiber || el is Truss)
            {
                int dofs = el is Truss ? 3 : 6;
                return el.NodeKeys.SelectMany(k => c.NodeC.Get(k).Aff.Take(dofs)).ToArray();
            }
            return el.Aff.ToArray();
        }

        /// <summary>The template with that key, or null.</summary>
        internal static Objects.Template.TemplateBase Template(Collections c, int key)
        {
            Objects.Template.TemplateBase t;
            return c.Templates.TryGetValue(key, out t) ? t : null;
        }

        /// <summary>Weights P of the elements from the unit weight of their material.</summary>
        private static void ComputeWeights(Collections c)
        {
            foreach (ComputationalElement el in RigidElements(c))
                if (Template(c, el.MaterialKey) is MaterialBase m)
                    el.ComputeWeights(m.w, Nodes(c, el));
            foreach (Frame frame in c.Frames.Collection.Values)
            {
                double E, G, A, Iy, Iz, J;
                var section = Template(c, frame.SectionTemplateKey) as FrameSectionTemplateBase;
                if (section != null && Template(c, section.GetMaterialKey()) is MaterialBase m
                    && Solving.Structure.FrameProperties(c, frame, out E, out G, out A, out Iy, out Iz, out J))
                {
                    double w = A * frame.Length[0] * m.w;
                    frame.P = new double[] { w, w, w, 0, 0, 0 };
                }
            }
        }

        /// <summary>
        /// Builds the lumped mass matrix of the model into p.LS.M (a new one when reset) from the
        /// weights of the elements and the masses of the loads of the running analysis.
        /// </summary>
        internal static void ComputeM(Program p, Collections collections, bool reset)
        {
            if (reset)
                p.LS.M = new SparseMatrix(p.LS.N);
            for (int i = 0; i < p.LS.N; i++)
                if (p.Structure.LoadMasses[i] != 0)
                    p.LS.M.Sum(i, i, p.Structure.LoadMasses[i]);
            MassesMatrixOperation.ComputeMassMatrix(collections, p, p.LS.N);
        }

        /// <summary>
        /// Modal values of the mode held in LS.x (mass-normalised) with eigenvalue lambda: its
        /// frequency, period, participation factors and effective masses along X, Y, Z. The
        /// rigid translation vectors e and their products M e are computed on the first call.
        /// </summary>
        internal static ModalValues ComputeModalValues(LinearSystem LS, Program p, Collections collections, double lambda,
            ref Vector M_ex, ref Vector M_ey, ref Vector M_ez, ref Vector ex, ref Vector ey, ref Vector ez, ref Vector MasseTot)
        {
            if (M_ex == null)
                Pseudovectors.ComputePseudovector(p, collections, LS.N, out M_ex, out M_ey, out M_ez, out ex, out ey, out ez, out MasseTot);
            var values = new ModalValues();
            values.Wn = Math.Sqrt(lambda);
            values.Fn = values.Wn / (2 * Math.PI);
            values.Tn = 1.0 / values.Fn;
            Vector phi = LS.GetX();
            double[] gamma = new double[3], mass = new double[3];
            Vector[] me = { M_ex, M_ey, M_ez };
            for (int i = 0; i < 3; i++)
                ModalParticipation.Compute(phi, p.LS.M, me[i], out gamma[i], out mass[i]);
            values.Gammax = gamma[0]; values.Gammay = gamma[1]; values.Gammaz = gamma[2];
            values.Massax = mass[0]; values.Massay = mass[1]; values.Massaz = mass[2];
            values.Mtot = MasseTot[0]; values.MtotY = MasseTot[1]; values.MtotZ = MasseTot[2];
            values.Mx_pcent = MasseTot[0] > 0 ? 100 * mass[0] / MasseTot[0] : 0;
            values.My_pcent = MasseTot[1] > 0 ? 100 * mass[1] / MasseTot[1] : 0;
            values.Mz_pcent = MasseTot[2] > 0 ? 100 * mass[2] / MasseTot[2] : 0;
            return values;
        }
    }
}
