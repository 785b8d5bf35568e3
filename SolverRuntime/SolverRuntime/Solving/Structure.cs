using System;
using System.Collections.Generic;
using System.Linq;
using MatrixManager;
using ModelLibrary;
using Objects;
using Objects.ComputationalElements;
using Objects.Material;
using Objects.Template;

namespace SolverRuntime.Solving
{
    /// <summary>
    /// The structure the solver works on: the laws of the model's elements that carry stiffness
    /// (frames, trusses, quads' own springs, interfaces) on its N global DOFs, and the loads of the running analysis: the
    /// constant ones and the reference ones scaled by the load factor.
    /// </summary>
    internal class Structure
    {
        internal readonly int N;
        internal readonly List<ElementLaw> Laws = new List<ElementLaw>();
        private readonly List<NodeC> nodes;

        /// <summary>
        /// Elements left out of the stiffness: frames without a section and material the laws
        /// know, interfaces without their two elements.
        /// </summary>
        internal readonly List<ComputationalElement> LeftOut = new List<ComputationalElement>();
        internal Vector ConstantLoad;
        internal Vector ReferenceLoad;

        /// <summary>Lumped masses of the loads of the running analysis' mass source, added to M.</summary>
        internal Vector LoadMasses;

        internal Structure(Collections collections, int n)
        {
            N = n;
            ConstantLoad = new Vector(n);
            ReferenceLoad = new Vector(n);
            LoadMasses = new Vector(n);
            nodes = collections.NodeC.Collection.Values.ToList();
            foreach (Frame frame in collections.Frames.Collection.Values)
            {
                double E, G, A, Iy, Iz, J;
                if (!FrameProperties(collections, frame, out E, out G, out A, out Iy, out Iz, out J))
                {
                    LeftOut.Add(frame);
                    continue;
                }
                Laws.Add(new FrameLaw(frame, ModelManager.DisplacementMap(collections, frame), Nodes(collections, frame), frame.Length[0], E * A, G * J, E * Iy, E * Iz));
            }
            foreach (Truss truss in collections.Truss.Collection.Values)
                Laws.Add(new TrussLaw(truss, ModelManager.DisplacementMap(collections, truss), Nodes(collections, truss), truss.Spring));
            foreach (Quad quad in collections.Quads.Collection.Values.Where(o => o.Spring != null))
                Laws.Add(new PanelLaw(quad));
            foreach (Interface i in collections.Interfaces.Collection.Values)
            {
                var e1 = collections.TryGetElement(i.ParentElementKey1, i.ParentTypeElement1) as ComputationalElement;
                var e2 = collections.TryGetElement(i.ParentElementKey2, i.ParentTypeElement2) as ComputationalElement;
                if (e1 == null || e2 == null || i.NodeKeys.Length < 2)
                {
                    LeftOut.Add(i);
                    continue;
                }
                Laws.Add(new InterfaceLaw(i, e1, Corners(collections, e1), e2, Corners(collections, e2), Corners(collections, i)));
            }
        }

        private static Microsoft.Xna.Framework.Vector3[] Corners(Collections collections, ComputationalElement el)
        {
            return el.NodeKeys.Select(k => collections.Nodes.Get(k).Point).ToArray();
        }

        private static NodeC[] Nodes(Collections collections, ComputationalElement el)
        {
            return el.NodeKeys.Select(k => collections.NodeC.Get(k)).ToArray();
        }

        /// <summary>
        /// Resisting forces R (when not null) and tangent K (when not null) at the displacements
        /// U. With R, the forces of the elements on each node are summed in the node's state F
        /// (the reactions on its restrained DOFs).
        /// </summary>
        internal void Assemble(Vector U, Vector R, SparseMatrix K)
        {
            if (R != null)
                foreach (NodeC node in nodes)
                    Array.Clear(node.Status.F, 0, node.Status.F.Length);
            foreach (ElementLaw law in Laws)
                law.Assemble(U, R, K);
        }

        /// <summary>Keeps the springs' plastic displacements (slips) at U, a converged state; none after Reset.</summary>
        internal void Commit(Vector U)
        {
            foreach (ElementLaw law in Laws)
                law.Commit(U);
        }

        /// <summary>Springs without plastic displacements.</summary>
        internal void Reset()
        {
            foreach (ElementLaw law in Laws)
                law.Reset();
        }

        /// <summary>
        /// Section and material of a frame: a rectangular section B × H (B along e2, H along e3)
        /// of the frame's section template; E and G of its steel (Poisson's ratio 0.3), masonry
        /// (vertical modulus Ever, shear modulus Gd) or elastic material (concrete, timber ...).
        /// </summary>
        internal static bool FrameProperties(Collections collections, Frame frame, out double E, out double G, out double A, out double Iy, out double Iz, out double J)
        {
            E = G = A = Iy = Iz = J = 0;
            var section = ModelManager.Template(collections, frame.SectionTemplateKey) as RectangularSectionTemplate;
            var material = section == null ? null : ModelManager.Template(collections, section.GetMaterialKey());
            if (material is SteelMaterial steel)
            {
                E = steel.E;
                G = E / (2 * (1 + 0.3));
            }
            else if (material is MasonryMaterial masonry)
            {
                E = masonry.Ever;
                G = masonry.Gd;
            }
            else if (material is ElasticMaterial elastic)
            {
                E = elastic.E;
                G = elastic.G;
            }
            else
                return false;
            double b = section.B, h = section.H;
            A = b * h;
            Iy = b * h * h * h / 12.0;
            Iz = h * b * b * b / 12.0;
            double l = Math.Max(b, h), s = Math.Min(b, h);
            // Torsion constant of a rectangle (Saint-Venant, series truncated).
            J = l * s * s * s * (1.0 / 3.0 - 0.21 * s / l * (1 - Math.Pow(s / l, 4) / 12.0));
            return true;
        }
    }
}
