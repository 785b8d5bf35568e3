using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using MatrixManager;
using Objects.ElementStates;
using TeltaZo;
using UtilityLibrary.Tipi;

namespace Objects
{
    /// <summary>
    /// Two-node beam-column: its sections along the axis (SectionKeys, NSections), the beam
    /// theory, the end values of the distributed loads and the discontinuities (abscissae Xi_beta
    /// as fractions of L, intensities Tbeta*). Its six afference lists are the translations and
    /// rotations shared by the two end nodes.
    /// </summary>
    public partial class Frame : ComputationalElement
    {
        public Frame()
        {
            TypeElem = ElementTypeEnum.Frame;
            _nodeKeys = new int[2];
            Aff = Enumerable.Repeat<AfferenceMatrix>(null, 6).ToList();
            P = new double[6];
            _status = new FrameState(Key);
        }

        [Serialize("BeamTheory")] public TypeBeamEnum BeamTheory { get; set; }
        [Serialize("L")] public float L { get; set; }
        [Serialize("NSections")] public int NSections { get; set; } = 5;
        [SerializeList("SectionKeys", true, false, 0, "SectionKey")] public List<int> SectionKeys { get; set; } = new List<int>();
        [Serialize("SectionTemplateKey")] [TypeConverter(typeof(Template.TemplateKeyConverter<Material.FrameSectionTemplateBase>))] public int SectionTemplateKey { get; set; } = -1;
        [Serialize("Qy1")] public double Qy1 { get; set; }
        [Serialize("Qy2")] public double Qy2 { get; set; }
        [Serialize("Qz1")] public double Qz1 { get; set; }
        [Serialize("Qz2")] public double Qz2 { get; set; }
        [Browsable(false)] public double[] Xi_beta { get; set; } = new double[0];
        [Browsable(false)] public double[] TbetaX { get; set; } = new double[0];
        [Browsable(false)] public double[] TbetaY { get; set; } = new double[0];
        [Browsable(false)] public double[] TbetaZ { get; set; } = new double[0];
        [Browsable(false)] public double[] TbetaT { get; set; } = new double[0];

        /// <summary>
        /// Length, centroid and local frame (e1 from node 1 to node 2) from the nodes.
        /// </summary>
        public override bool SetGeometry(List<Node> nodes = null, bool ShowAlert = true, bool SolverCall = false)
        {
            if (!SetLineGeometry(nodes ?? getNodes()))
                return false;
            L = (float)_length[0];
            if (SolverCall)
            {
                Status = new FrameState(Key);
                R = _length[0] / 2;
            }
            return true;
        }
    }

    /// <summary>
    /// Eight-node rigid block (foundations): nodes 0-3 the bottom face, 4-7 the top face.
    /// </summary>
    public class Solid : ComputationalElement
    {
        public Solid()
        {
            TypeElem = ElementTypeEnum.Solid;
            _nodeKeys = new int[8];
            Aff = Enumerable.Repeat<AfferenceMatrix>(null, 6).ToList();
            P = new double[6];
            _status = new SolidState(Key);
        }

        public override bool SetGeometry(List<Node> nodes = null, bool ShowAlert = true, bool SolverCall = false)
        {
            if (nodes == null)
                nodes = getNodes();
            ComputeG(nodes);
            if (GetVolume(nodes) <= 0)
                return false;
            if (SolverCall)
            {
                Status = new SolidState(Key);
                R = nodes.Max(n => (n.Point - G).Length());
            }
            return true;
        }

        /// <summary>
        /// Volume of the hexahedron, as the sum of the six tetrahedra on the diagonal 0-6.
        /// </summary>
        public double GetVolume(List<Node> nodes = null)
        {
            if (nodes == null)
                nodes = getNodes();
            var p = nodes.Select(n => n.Point).ToArray();
            int[,] tets = { { 0, 1, 2, 6 }, { 0, 2, 3, 6 }, { 0, 3, 7, 6 }, { 0, 7, 4, 6 }, { 0, 4, 5, 6 }, { 0, 5, 1, 6 } };
            double v = 0;
            for (int t = 0; t < 6; t++)
            {
                var a = p[tets[t, 1]] - p[tets[t, 0]];
                var b = p[tets[t, 2]] - p[tets[t, 0]];
                var c = p[tets[t, 3]] - p[tets[t, 0]];
                v += Microsoft.Xna.Framework.Vector3.Dot(Microsoft.Xna.Framework.Vector3.Cross(a, b), c) / 6.0;
            }
            return System.Math.Abs(v);
        }

        protected override double ElementVolume()
        {
            return GetVolume();
        }
    }

    /// <summary>
    /// Strip of fibre-reinforced composite bonded on the masonry between two nodes, of width
    /// Width and thickness Thickness[0].
    /// </summary>
    public class Fiber : ComputationalElement
    {
        public Fiber()
        {
            TypeElem = ElementTypeEnum.Fiber;
            _nodeKeys = new int[2];
            _thickness = new float[1];
            Aff = Enumerable.Repeat<AfferenceMatrix>(null, 6).ToList();
            P = new double[6];
        }

        [Serialize("Width")] public float Width { get; set; }

        public override bool SetGeometry(List<Node> nodes = null, bool ShowAlert = true, bool SolverCall = false)
        {
            return SetLineGeometry(nodes ?? getNodes());
        }

        protected override double ElementVolume()
        {
            return (_length.Length > 0 ? _length[0] : 0) * Width * (_thickness.Length > 0 ? _thickness[0] : 0);
        }

        public static string[] GetExcelHeadersFiberInput()
        {
            return new[] { "Fiber", "Node 1", "Node 2", "Material", "Width", "Thickness" };
        }

        public static string[] GetExcelHeadersDimensionFiberInput()
        {
            return new[] { "", "", "", "", "[L]", "[L]" };
        }

        public object[] GetExcelValuesFiberInput()
        {
            return new object[] { Key, NodeKeys[0], NodeKeys[1], MaterialKey, Width, Thickness.Length > 0 ? Thickness[0] : 0f };
        }
    }
}
