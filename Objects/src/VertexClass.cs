/*
 * Models a triangular element with three nodes, each carrying a thickness and a normal. The
 * constructors store node keys, normals and thicknesses. SetGeometry then derives edge lengths,
 * corner angles, the corner points of each lateral face, a local reference frame and, for solver
 * calls, a bounding radius. GetVolume reads the Length, Cos, Sin and Thickness values that
 * SetGeometry fills, so it is only meaningful after SetGeometry has returned true. Throughout,
 * edge n runs from node n to node (n+1) mod 3.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XNALibrary;
using MatrixManager;
using System.ComponentModel;
using UtilityLibrary.Tipi;
using EventLoggerAndDebug;
using UtilityLibrary.Visualization.Geometry;
using TeltaZo;
using Matematics = UtilityLibrary.Matematics;

namespace Objects
{
    public partial class Vertex : ComputationalElement, ISerializable
    {
        [Browsable(false)]
        public Texture2D[] Textures = new Texture2D[5];
        private Vector3[] _loadTemplateLinePoints = new Vector3[2];
        /// <summary>
        /// Six slots, each starting as null, so that any index from 0 to 5 can be assigned later
        /// without growing the list.
        /// </summary>
        private List<MatrixManager.AfferenceMatrix> _aff = Enumerable.Repeat<MatrixManager.AfferenceMatrix>(null, 6).ToList();
        private double[] _p = new double[6];
        private bool[] _modelPoints = new bool[4];
        /// <summary>
        /// One list of keys per slot. Interfaces5 and Interfaces6 read and write slots 4 and 5 of
        /// this same array.
        /// </summary>
        private List<int>[] _interfaces = new List<int>[6];
        private List<int>[] _interfacesMF = new List<int>[3];

        /// <summary>
        /// Index 4 is the fifth slot. Reading and writing go straight through to the backing array,
        /// so replacing Interfaces also changes what this property returns.
        /// </summary>
        [Browsable(false),SavedToDb("dbo.VertexInterfaces5"), IndexDb(true), SerializeList("Interfaces5", true, false, 0, "Interface5", false, false)]
        public List<int> Interfaces5 { get => _interfaces[4]; set => _interfaces[4] = value; }
        [Browsable(false),SavedToDb("dbo.VertexInterfaces6"), IndexDb(true), SerializeList("Interfaces6", true, false, 0, "Interface6", false, false)]
        public List<int> Interfaces6 { get => _interfaces[5]; set => _interfaces[5] = value; }
        /// <summary>
        /// Setting this swaps the whole array that the numbered Interfaces properties delegate to.
        /// </summary>
        [Browsable(false)]
        public List<int>[] Interfaces { get => _interfaces; set => _interfaces = value; }

        [Browsable(false),SavedToDb("dbo.VertexInterfacesMF1"), IndexDb(true), SerializeList("InterfacesMF1", true, false, 0, "InterfaceMF1", false, false)]
        public List<int> InterfacesMF1 { get => _interfacesMF[0]; set => _interfacesMF[0] = value; }
        [Browsable(false), SavedToDb("dbo.VertexInterfacesMF2"), IndexDb(true), SerializeList("InterfacesMF2", true, false, 0, "InterfaceMF2", false, false)]
        public List<int> InterfacesMF2 { get => _interfacesMF[1]; set => _interfacesMF[1] = value; }
        [Browsable(false), SavedToDb("dbo.VertexInterfacesMF3"), IndexDb(true), SerializeList("InterfacesMF3", true, false, 0, "InterfaceMF3", false, false)]
        public List<int> InterfacesMF3 { get => _interfacesMF[2]; set => _interfacesMF[2] = value; }
        [Browsable(false)]
        public List<int>[] InterfacesMF { get => _interfacesMF; set => _interfacesMF = value; }

        public override int GetParentKey()
        {
            return ParentKey;
        }

        public override ElementTypeEnum GetParentTypeElement()
        {
            return ParentTypeElement;
        }
        /// <summary>
        /// Allocates the per-node arrays, sized 3, and the 3x4 lateral-corner array that
        /// SetGeometry writes into. It also creates empty lists for interface slots 0, 1, 2, 4 and
        /// 5. Both constructors call it first, so these arrays exist before any values are copied
        /// in.
        /// </summary>
        public void Init()
        {
            NodeKeys = new int[3];

            TypeElem = ElementTypeEnum.Vertex;
            ReferenceSystem = new ReferenceSystem();

            _nodeKeys = new int[3];
            _thickness = new float[3];
            _normal = new Vector3[3];
            _normalUser = new Vector3[3];
            TypeElem = ElementTypeEnum.Vertex;
            _status = new ElementStates.VertexState(Key);
            _g = new Vector3();
            _nInt = new Vector3[3];
            _length = new double[3];
            _cos = new double[3];
            _sin = new double[3];
            _vInt = new Vector3[3, 4];
            for (int i = 0; i < 3; i++)
            {
                _interfaces[i] = new List<int>();
            }
            _interfaces[4] = new List<int>();
            _interfaces[5] = new List<int>();
        }

        public Vertex()
        {
            Init();
        }

        /// <summary>
        /// Copies the first three entries of nodeKeys, thickness and normal, so each array must
        /// hold at least three items. The parent key and type are taken from the parent element.
        /// </summary>
        public Vertex(Element parent, int materialKey, int[] nodeKeys, Vector3[] normal, float[] thickness)   // Standard creator
        {
            int n = 3;
            Init();

            _parentKey = parent.Key;
            _parentTypeElement = parent.TypeElem;
            for (int i = 0; i < n; i++)
            {
                _nodeKeys[i] = nodeKeys[i];
                _thickness[i] = thickness[i];
                _normal[i] = normal[i];
            }
            _materialKey = materialKey;
        }

        /// <summary>
        /// Same as the parent-based constructor, but the parent key and type are passed directly
        /// instead of being read from an element.
        /// </summary>
        public Vertex(int parentKey, ElementTypeEnum parentTypeElement, int materialKey, int[] nodeKeys, Vector3[] normal, float[] thickness)   // Standard creator
        {
            int n = 3;
            Init();

            _parentKey = parentKey;
            _parentTypeElement = parentTypeElement;
            for (int i = 0; i < n; i++)
            {
                _nodeKeys[i] = nodeKeys[i];
                _thickness[i] = thickness[i];
                _normal[i] = normal[i];
            }
            _materialKey = materialKey;
        }
        /// <summary>
        /// Returns the 1-based local position of node key n, or 0 if the key is not one of this
        /// element's nodes. For example, a key equal to NodeKeys[2] gives 3.
        /// </summary>
        public int GetVert(int n)
        {
            for (int i = 0; i < 3; i++)
                if (n == NodeKeys[i])
                    return (i + 1);
            return 0;
        }
        /// <summary>
        /// Works in either node order. The pair (NodeKeys[0], NodeKeys[1]) gives 1 and
        /// (NodeKeys[1], NodeKeys[2]) gives 2. Every other pair, including keys that are not on the
        /// element, falls through to 3.
        /// </summary>
        public int GetEdge(int n1, int n2)
        {
            if ((n1 == NodeKeys[0] && n2 == NodeKeys[1]) || (n1 == NodeKeys[1] && n2 == NodeKeys[0])) return 1;
            else if ((n1 == NodeKeys[1] && n2 == NodeKeys[2]) || (n1 == NodeKeys[2] && n2 == NodeKeys[1])) return 2;
            else return 3;
        }

        /// <summary>
        /// Geometry set-up is the whole initialisation here. SolverCall is forwarded so the
        /// bounding radius is computed only when the solver asks.
        /// </summary>
        public override bool Init(bool ShowAlert = true, bool SolverCall = false)
        {
            return SetGeometry(SolverCall: SolverCall);
        }

        public override bool SetGeometry(List<Node> nodes = null, bool ShowAlert = true, bool SolverCall = false)
        {            
            // With no list supplied, the nodes are fetched by this element's keys; the rest of the
            // method expects exactly that order of three.
            if (nodes == null)
                nodes = getNodes();
            // Length[e] is the length of edge e, from node e to node (e+1) mod 3.
            Length[0] = Matematics.Operations.DistanceBetween(nodes[0].Point, nodes[1].Point);
            Length[1] = Matematics.Operations.DistanceBetween(nodes[1].Point, nodes[2].Point);
            Length[2] = Matematics.Operations.DistanceBetween(nodes[2].Point, nodes[0].Point);

            // A collapsed edge returns false before the law-of-cosines divisions below, which
            // would otherwise divide by a length near zero.
            for (int e = 0; e < 3; e++)
                if (Length[e] < Matematics.Operations.ToleranceNode) 
                    return false;

            // Law of cosines. Cos[i] is the angle at node i, between the two edges that meet
            // there. For nodes (0,0,0), (2,0,0) and (0,2,0): L0=2, L1≈2.828, L2=2, giving
            // Cos[1]=(4+8-4)/(2*2*2.828)≈0.707.
            Cos[0] = (Math.Pow(Length[0], 2) + Math.Pow(Length[2], 2) - Math.Pow(Length[1], 2)) / (2 * Length[0] * Length[2]); 
            Cos[1] = (Math.Pow(Length[0], 2) + Math.Pow(Length[1], 2) - Math.Pow(Length[2], 2)) / (2 * Length[0] * Length[1]); 
            Cos[2] = (Math.Pow(Length[1], 2) + Math.Pow(Length[2], 2) - Math.Pow(Length[0], 2)) / (2 * Length[1] * Length[2]); 
            // The non-negative root is correct because interior angles of a triangle lie between 0
            // and 180 degrees.
            Sin[0] = Math.Pow(1 - Math.Pow(Cos[0], 2), 0.5); 
            Sin[1] = Math.Pow(1 - Math.Pow(Cos[1], 2), 0.5); 
            Sin[2] = Math.Pow(1 - Math.Pow(Cos[2], 2), 0.5);

            double[] XX = new double[3];
            double[] XY = new double[3];
            double[] XZ = new double[3];

            int j = 0;
            // Builds the unit direction (XX, XY, XZ) of each edge n→j and passes it, with the
            // normals at both ends, to the correction routine that fills NInt[n].
            for (int n = 0; n < 3; n++)
            {
                if (n == 2)
                    j = 0;
                else
                    j = n + 1;

                double dx = nodes[j].Point.X - nodes[n].Point.X;
                double dy = nodes[j].Point.Y - nodes[n].Point.Y;
                double dz = nodes[j].Point.Z - nodes[n].Point.Z;
                double l = Math.Pow(Math.Pow(dx, 2) + Math.Pow(dy, 2) + Math.Pow(dz, 2), 0.5);

                XX[n] = dx / l;
                XY[n] = dy / l;
                XZ[n] = dz / l;

                GeometryUtility.GeometricCorrectionVertex(new double[] { XX[n], XY[n], XZ[n] }, new double[] { Normal[n].X, Normal[n].Y, Normal[n].Z }, new double[] { Normal[j].X, Normal[j].Y, Normal[j].Z }, out double nix, out double niy, out double niz);
                NInt[n].X = (float)nix;
                NInt[n].Y = (float)niy;
                NInt[n].Z = (float)niz;
            }
            for (int n = 0; n < 3; n++)
            {
                if (n == 2) { j = 0; }
                else { j = n + 1; }

                // Unit direction along edge n→j, used below to build the in-plane normal of that
                // lateral face.
                Vector3 v1 = Vector3.Normalize(nodes[j].Point - nodes[n].Point);

                // Each plane passes through both ends of the edge and one end's offset normal. The
                // xyz parts of the two plane vectors serve as the face directions seen from node n
                // and from node j.
                Vector4 planeNode = Matematics.Operations.GetPlane(nodes[n].Point, nodes[j].Point, nodes[n].Point + Normal[n]);
                Vector3 planeNodeVect = new Vector3(planeNode.X, planeNode.Y, planeNode.Z);
                Vector4 planeNode2 = Matematics.Operations.GetPlane(nodes[n].Point, nodes[j].Point, nodes[j].Point + Normal[j]);
                Vector3 v2 = new Vector3(planeNode2.X, planeNode2.Y, planeNode2.Z);
                // Flips v2 when it points against planeNodeVect, so the sum below averages the two
                // directions instead of cancelling them.
                if (Vector3.Dot(planeNodeVect, v2) <= -1f)
                    v2 *= -1;
                // Bisector of the two face directions. It becomes the normal of the middle plane
                // of this lateral face.
                Vector3 bImmaginario = Vector3.Normalize(planeNodeVect + v2);

                // Middle plane through node n with the bisector as its normal. Each face corner is
                // projected onto it.
                Vector4 piano = Matematics.Operations.GetPlane(nodes[n].Point, bImmaginario);

                // Lies in the middle plane and is perpendicular to the edge. It is normalized only
                // after the corner projection.
                NInt[n] = Vector3.Cross(bImmaginario, v1);

                // Lists the four corners in the order bottom, bottom, top, top, each half a
                // thickness along that node's normal. Edges 0 and 2 start at node n, while edge 1
                // starts at node j.
                if (n == 0 || n == 2)
                {
                    VInt[n, 0] = nodes[n].Point - Vector3.Multiply(Normal[n], Thickness[n] / 2);
                    VInt[n, 1] = nodes[j].Point - Vector3.Multiply(Normal[j], Thickness[j] / 2);
                    VInt[n, 2] = nodes[j].Point + Vector3.Multiply(Normal[j], Thickness[j] / 2);
                    VInt[n, 3] = nodes[n].Point + Vector3.Multiply(Normal[n], Thickness[n] / 2);
                }
                else
                {
                    VInt[n, 0] = nodes[j].Point - Vector3.Multiply(Normal[j], Thickness[j] / 2);
                    VInt[n, 1] = nodes[n].Point - Vector3.Multiply(Normal[n], Thickness[n] / 2);
                    VInt[n, 2] = nodes[n].Point + Vector3.Multiply(Normal[n], Thickness[n] / 2);
                    VInt[n, 3] = nodes[j].Point + Vector3.Multiply(Normal[j], Thickness[j] / 2);
                }
                // Slides each corner along the bisector onto the middle plane. If no intersection
                // is found, the unprojected corner is kept and the failure is logged.
                for (int p = 0; p < 4; p++)
                {
                    Ray ray = new Ray(VInt[n, p], bImmaginario);
                    Vector3 intersectionPoint = new Vector3();
                    if(Matematics.Operations.FindIntersectionRayAndPlane(piano, ray, out intersectionPoint))
                        VInt[n, p] = intersectionPoint;
                    else
                    { 
                        Logger.Log(Logger.Message.EmptyMessage, "Error in VertexOperations>SetGeometry: Unable to find point on midle plane of vertex's lateral face. Ray{" + ray.ToString() + "}, Plane{" + piano.ToString() + "}", DebugLevel.Error);
                    }
                }
                NInt[n] = Vector3.Normalize(NInt[n]);
            }

            // Local frame: e1 lies along edge 0, e3 is perpendicular to the triangle (via the
            // cross product with node 0→node 2), and e2 = e3 × e1 completes a right-handed
            // orthonormal set with its origin at node 0.
            ReferenceSystem.e1 = nodes[1].Point - nodes[0].Point;
            ReferenceSystem.e1 = Vector3.Normalize(ReferenceSystem.e1);
            ReferenceSystem.e3 = Vector3.Cross(ReferenceSystem.e1, nodes[2].Point - nodes[0].Point);
            ReferenceSystem.e3 = Vector3.Normalize(ReferenceSystem.e3);
            ReferenceSystem.e2 = Vector3.Cross(ReferenceSystem.e3, ReferenceSystem.e1);
            ReferenceSystem.Origin = nodes[0].Point;
            // 2D coordinates of the nodes in a frame where edge 0 is centred on the origin along
            // x. Point 3 repeats point 0 to close the outline.
            double[] modelPointsX = new double[4];
            double[] modelPointsY = new double[4];
            modelPointsX[0] = -Length[0] / 2;
            modelPointsY[0] = 0;
            modelPointsX[1] = Length[0] / 2;
            modelPointsY[1] = 0;
            // Node 2 is reached from node 1 by going back along edge 1 at angle Cos[1]. With the
            // example nodes this gives x = 1 - 2.828*0.707 = -1 and y = 2, placing node 2 above
            // node 0.
            modelPointsX[2] = Length[0] / 2 - Length[1] * Cos[1];
            modelPointsY[2] = Length[1] * Sin[1];
            modelPointsX[3] = modelPointsX[0];
            modelPointsY[3] = modelPointsY[0];

            ComputeG(nodes);
            SetNormalUser();

            // Only the solver needs a fresh state and the radius R. R is the largest distance from
            // G to the top or bottom point at any node, so a sphere of radius R around G contains
            // all six points.
            if (SolverCall)
            {
                Status = new ElementStates.VertexState(Key);
                R = 0;
                for (int i = 0; i < 3; i++)
                {
                    Node nd = nodes[i];
                    R = Math.Max(R, (nd.Point + 0.5f * Thickness[i] * Normal[i] - G).Length());
                    R = Math.Max(R, (nd.Point - 0.5f * Thickness[i] * Normal[i] - G).Length());
                }
            }


            return true;
        }

        /// <summary>
        /// Rebuilds the same 2D outline that SetGeometry uses, from Length, Cos and Sin. It does
        /// not recompute them, so the values come from the last successful SetGeometry.
        /// </summary>
        public double GetVolume()
        {
            double[] _x = new double[4];
            double[] _y = new double[4];
            _x[0] = -Length[0] / 2;
            _y[0] = 0;
            _x[1] = Length[0] / 2;
            _y[1] = 0;
            _x[2] = Length[0] / 2 - Length[1] * Cos[1];
            _y[2] = Length[1] * Sin[1];
            _x[3] = _x[0];
            _y[3] = _y[0];

            // Since _y[0], _y[1] and _y[3] are zero, only the _y[2] terms remain and the sum
            // reduces to L0*y2*(T0+T1+T2)/6, that is, area times mean thickness. Example: L0=2,
            // y2=2 and thicknesses of 0.3 give 2*2*0.9/6 = 0.6.
            double res = -Thickness[0] * _x[1] * _y[0] / 6
                - Thickness[1] * _x[1] * _y[0] / 6
                - Thickness[2] * _x[1] * _y[0] / 12
                - Thickness[0] * _x[1] * _y[0] / 12
                + Thickness[1] * _x[2] * _y[0] / 12
                - Thickness[0] * _x[2] * _y[0] / 12
                + Thickness[0] * _x[3] * _y[0] / 6
                + Thickness[1] * _x[3] * _y[0] / 12
                + Thickness[2] * _x[3] * _y[0] / 12
                + Thickness[0] * _x[3] * _y[0] / 6
                + Thickness[0] * _x[0] * _y[1] / 6
                + Thickness[1] * _x[0] * _y[1] / 6
                + Thickness[2] * _x[0] * _y[1] / 12
                + Thickness[0] * _x[0] * _y[1] / 12
                - Thickness[0] * _x[2] * _y[1] / 12
                - Thickness[1] * _x[2] * _y[1] / 6
                - Thickness[2] * _x[2] * _y[1] / 6
                - Thickness[0] * _x[2] * _y[1] / 12
                - Thickness[0] * _x[3] * _y[1] / 12
                + Thickness[2] * _x[3] * _y[1] / 12
                - Thickness[1] * _x[0] * _y[2] / 12
                + Thickness[0] * _x[0] * _y[2] / 12
                + Thickness[0] * _x[1] * _y[2] / 12
                + Thickness[1] * _x[1] * _y[2] / 6
                + Thickness[2] * _x[1] * _y[2] / 6
                + Thickness[0] * _x[1] * _y[2] / 12
                - Thickness[0] * _x[3] * _y[2] / 12
                - Thickness[1] * _x[3] * _y[2] / 12
                - Thickness[2] * _x[3] * _y[2] / 6
                - Thickness[0] * _x[3] * _y[2] / 6
                - Thickness[0] * _x[0] * _y[3] / 6
                - Thickness[1] * _x[0] * _y[3] / 12
                - Thickness[2] * _x[0] * _y[3] / 12
                - Thickness[0] * _x[0] * _y[3] / 6
                + Thickness[0] * _x[1] * _y[3] / 12
                - Thickness[2] * _x[1] * _y[3] / 12
                + Thickness[0] * _x[2] * _y[3] / 12
                + Thickness[1] * _x[2] * _y[3] / 12
                + Thickness[2] * _x[2] * _y[3] / 6
                + Thickness[0] * _x[2] * _y[3] / 6;

            // Drops the references to the local arrays before returning the computed volume.
            _x = null; _y = null;
            return res;
        }
    }
}
