using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using MatrixManager;
using Microsoft.Xna.Framework;
using Objects.ElementStates;
using TeltaZo;
using UtilityLibrary.Tipi;
using Matematics = UtilityLibrary.Matematics;

namespace Objects
{
    /// <summary>
    /// Four-node rigid masonry element with nodal thickness. Its seven generalized displacements
    /// are the translations of G along X, Y, Z, the rotations about the global axes through G
    /// and the warping of the mid-surface along e3 (corners alternately +1, -1).
    /// </summary>
    public partial class Quad : ComputationalElement
    {
        public const int Dofs = 7;
        private List<int>[] _interfaces = new List<int>[4];

        public Quad()
        {
            TypeElem = ElementTypeEnum.Quad;
            _nodeKeys = new int[4];
            _thickness = new float[4];
            _normal = new Vector3[4];
            _normalUser = new Vector3[4];
            _nInt = new Vector3[4];
            _length = new double[4];
            _cos = new double[4];
            _sin = new double[4];
            _vInt = new Vector3[4, 4];
            for (int i = 0; i < 4; i++)
                _interfaces[i] = new List<int>();
            Aff = Enumerable.Repeat<AfferenceMatrix>(null, Dofs).ToList();
            P = new double[Dofs];
            _status = new QuadState(Key);
        }

        public Quad(Element parent, int materialKey, int[] nodeKeys, Vector3[] normal, float[] thickness) : this()
        {
            _parentKey = parent.Key;
            _parentTypeElement = parent.TypeElem;
            _materialKey = materialKey;
            for (int i = 0; i < 4; i++)
            {
                _nodeKeys[i] = nodeKeys[i];
                _thickness[i] = thickness[i];
                _normal[i] = normal[i];
            }
        }

        [Browsable(false)] public int NodeKey1 { get => _nodeKeys[0]; set => _nodeKeys[0] = value; }
        [Browsable(false)] public int NodeKey2 { get => _nodeKeys[1]; set => _nodeKeys[1] = value; }
        [Browsable(false)] public int NodeKey3 { get => _nodeKeys[2]; set => _nodeKeys[2] = value; }
        [Browsable(false)] public int NodeKey4 { get => _nodeKeys[3]; set => _nodeKeys[3] = value; }

        /// <summary>
        /// Interface keys on each of the four edges.
        /// </summary>
        [Browsable(false)]
        [SerializeList("Interfaces", true, false, 0, "Edge")]
        public List<int>[] Interfaces { get => _interfaces; set => _interfaces = value; }

        /// <summary>
        /// Diagonal spring of the element (shear of the panel).
        /// </summary>
        [Serialize("Spring")]
        public Spring Spring { get; set; }

        /// <summary>
        /// Corners of the top (+t/2 along the nodal normal) and bottom (-t/2) faces.
        /// </summary>
        [Browsable(false)]
        public Vector3[] vectempTop { get; set; } = new Vector3[4];
        [Browsable(false)]
        public Vector3[] vectempBottom { get; set; } = new Vector3[4];

        /// <summary>
        /// Corners of a face: 0 top, 1 bottom, any other value the mid-surface (the nodes).
        /// </summary>
        public List<Vector3> GetNodeList(int face)
        {
            if (face == 0) return vectempTop.ToList();
            if (face == 1) return vectempBottom.ToList();
            return getNodes().Select(n => n.Point).ToList();
        }

        public override bool Init(bool ShowAlert = true, bool SolverCall = false)
        {
            return SetGeometry(null, ShowAlert, SolverCall);
        }

        /// <summary>
        /// Edge lengths (edge i from node i to node i+1), interior angle cosines and sines at the
        /// nodes, centroid, local frame (e1 along edge 0, e3 normal to both diagonals), face
        /// corners and bounding radius. Returns false when an edge is shorter than the node
        /// tolerance.
        /// </summary>
        public override bool SetGeometry(List<Node> nodes = null, bool ShowAlert = true, bool SolverCall = false)
        {
            if (nodes == null)
                nodes = getNodes();
            Vector3[] p = nodes.Select(n => n.Point).ToArray();
            for (int i = 0; i < 4; i++)
            {
                _length[i] = Matematics.Operations.DistanceBetween(p[i], p[(i + 1) % 4]);
                if (_length[i] < Matematics.Operations.ToleranceNode)
                    return false;
            }
            for (int i = 0; i < 4; i++)
            {
                Vector3 a = Vector3.Normalize(p[(i + 1) % 4] - p[i]);
                Vector3 b = Vector3.Normalize(p[(i + 3) % 4] - p[i]);
                _cos[i] = Vector3.Dot(a, b);
                _sin[i] = Vector3.Cross(a, b).Length();
            }
            ComputeG(nodes);
            Vector3 e1 = Vector3.Normalize(p[1] - p[0]);
            Vector3 e3 = Vector3.Normalize(Vector3.Cross(p[2] - p[0], p[3] - p[1]));
            ReferenceSystem.Set(e1, Vector3.Cross(e3, e1), e3, p[0]);
            for (int i = 0; i < 4; i++)
            {
                if (_normal[i].LengthSquared() == 0)
                    _normal[i] = e3;
                Vector3 n = Vector3.Normalize(_normal[i]);
                vectempTop[i] = p[i] + n * (_thickness[i] / 2);
                vectempBottom[i] = p[i] - n * (_thickness[i] / 2);
            }
            for (int i = 0; i < 4; i++)
            {
                int j = (i + 1) % 4;
                Vector3 edge = p[j] - p[i];
                UtilityLibrary.Visualization.Geometry.GeometryUtility.GeometricCorrectionVertex(
                    new double[] { edge.X, edge.Y, edge.Z },
                    new double[] { _normal[i].X, _normal[i].Y, _normal[i].Z },
                    new double[] { _normal[j].X, _normal[j].Y, _normal[j].Z },
                    out double nx, out double ny, out double nz);
                _nInt[i] = new Vector3((float)nx, (float)ny, (float)nz);
                _vInt[i, 0] = vectempBottom[i];
                _vInt[i, 1] = vectempBottom[j];
                _vInt[i, 2] = vectempTop[j];
                _vInt[i, 3] = vectempTop[i];
            }
            SetNormalUser();
            if (SolverCall)
            {
                Status = new QuadState(Key);
                R = 0;
                for (int i = 0; i < 4; i++)
                {
                    R = Math.Max(R, (vectempTop[i] - G).Length());
                    R = Math.Max(R, (vectempBottom[i] - G).Length());
                }
            }
            return true;
        }

        /// <summary>
        /// Volume: the two triangles 0-1-2 and 0-2-3 of the mid-surface, each times the mean
        /// thickness of its corners.
        /// </summary>
        public double GetVolume()
        {
            List<Node> nodes = getNodes();
            Vector3[] p = nodes.Select(n => n.Point).ToArray();
            double a1 = Vector3.Cross(p[1] - p[0], p[2] - p[0]).Length() / 2;
            double a2 = Vector3.Cross(p[2] - p[0], p[3] - p[0]).Length() / 2;
            return a1 * (_thickness[0] + _thickness[1] + _thickness[2]) / 3
                 + a2 * (_thickness[0] + _thickness[2] + _thickness[3]) / 3;
        }

        protected override double ElementVolume()
        {
            return GetVolume();
        }

        /// <summary>
        /// Weights of the seven generalized displacements: the base weights (translations and
        /// rotations), and for the warping the sum of the nodal weights (unit corner motion).
        /// </summary>
        public override void ComputeWeights(double unitWeight, List<Node> nodes = null)
        {
            base.ComputeWeights(unitWeight, nodes);
            double[] p = new double[Dofs];
            Array.Copy(P, p, 6);
            p[6] = p[0];
            P = p;
        }

        /// <summary>
        /// Displacements of the four corners pnt (f1..f4, global components) for a unit value of
        /// the generalized displacement j about the centroid g, and the same displacements in the
        /// element's local frame (f1n..f4n). directionAnalysis 0, 1 or 2 keeps only that global
        /// component; -1 keeps all three.
        /// </summary>
        public void ShapeFunction(int j, int directionAnalysis, Vector3[] pnt, Vector3 g,
            ref double[] f1, ref double[] f2, ref double[] f3, ref double[] f4,
            ref double[] f1n, ref double[] f2n, ref double[] f3n, ref double[] f4n)
        {
            double[][] f = new double[4][];
            double[][] fn = new double[4][];
            for (int k = 0; k < 4; k++)
            {
                Vector3 d;
                if (j < 3)
                    d = j == 0 ? Vector3.UnitX : j == 1 ? Vector3.UnitY : Vector3.UnitZ;
                else if (j < 6)
                    d = Vector3.Cross(j == 3 ? Vector3.UnitX : j == 4 ? Vector3.UnitY : Vector3.UnitZ, pnt[k] - g);
                else
                    d = ReferenceSystem.e3 * (k % 2 == 0 ? 1f : -1f);
                double[] v = { d.X, d.Y, d.Z };
                if (directionAnalysis >= 0 && directionAnalysis < 3)
                    for (int c = 0; c < 3; c++)
                        if (c != directionAnalysis) v[c] = 0;
                Vector3 dv = new Vector3((float)v[0], (float)v[1], (float)v[2]);
                f[k] = v;
                fn[k] = new double[] { Vector3.Dot(dv, ReferenceSystem.e1), Vector3.Dot(dv, ReferenceSystem.e2), Vector3.Dot(dv, ReferenceSystem.e3) };
            }
            f1 = f[0]; f2 = f[1]; f3 = f[2]; f4 = f[3];
            f1n = fn[0]; f2n = fn[1]; f3n = fn[2]; f4n = fn[3];
        }
    }
}
