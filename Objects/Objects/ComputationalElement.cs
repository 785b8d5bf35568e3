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
    /// Element of the computational (solver) model: node keys, nodal thickness and normals, the
    /// derived geometry (edge lengths, angle cosines and sines, centroid G, lateral faces), its
    /// degrees of freedom (afference lists Aff, one per generalized displacement) and the weights
    /// P that go with them.
    /// </summary>
    public partial class ComputationalElement : Element
    {
        protected int[] _nodeKeys = new int[0];
        protected float[] _thickness = new float[0];
        protected Vector3[] _normal = new Vector3[0];
        protected Vector3[] _normalUser = new Vector3[0];
        protected ElementState _status;
        protected Vector3 _g;
        protected Vector3[] _nInt = new Vector3[0];
        protected double[] _length = new double[0];
        protected double[] _cos = new double[0];
        protected double[] _sin = new double[0];
        protected Vector3[,] _vInt = new Vector3[0, 0];
        protected int _materialKey = -1;
        protected double _r;

        [Browsable(false)]
        [SerializeList("NodeKeys", true, false, 0, "NodeKey")]
        public int[] NodeKeys { get => _nodeKeys; set => _nodeKeys = value; }

        [SerializeList("Thickness", true, false, 0, "T")]
        public float[] Thickness { get => _thickness; set => _thickness = value; }

        [Browsable(false)]
        [SerializeList("Normal", true, false, 0, "N")]
        public Vector3[] Normal { get => _normal; set => _normal = value; }

        /// <summary>
        /// Nodal normals used for display: the unit nodal normals, or the element's own normal
        /// where a nodal normal is not given.
        /// </summary>
        [Browsable(false)]
        public Vector3[] NormalUser { get => _normalUser; set => _normalUser = value; }

        [Serialize("MaterialKey")]
        [TypeConverter(typeof(Template.TemplateKeyConverter<Material.MaterialBase>))]
        public int MaterialKey { get => _materialKey; set => _materialKey = value; }

        [Browsable(false)]
        public ElementState Status { get => _status; set => _status = value; }

        /// <summary>
        /// Centroid.
        /// </summary>
        [Browsable(false)]
        public Vector3 G { get => _g; set => _g = value; }

        /// <summary>
        /// Radius of the sphere centred in G that holds the whole element.
        /// </summary>
        [Browsable(false)]
        public double R { get => _r; set => _r = value; }

        [Browsable(false)]
        public double[] Length { get => _length; set => _length = value; }
        [Browsable(false)]
        public double[] Cos { get => _cos; set => _cos = value; }
        [Browsable(false)]
        public double[] Sin { get => _sin; set => _sin = value; }

        /// <summary>
        /// Unit normals of the lateral faces (one per edge).
        /// </summary>
        [Browsable(false)]
        public Vector3[] NInt { get => _nInt; set => _nInt = value; }

        /// <summary>
        /// Corners of the lateral faces: [edge, corner].
        /// </summary>
        [Browsable(false)]
        public Vector3[,] VInt { get => _vInt; set => _vInt = value; }

        /// <summary>
        /// One afference list per generalized displacement of the element: the global degrees of
        /// freedom it moves and their coefficients.
        /// </summary>
        [Browsable(false)]
        public virtual List<AfferenceMatrix> Aff { get; set; } = new List<AfferenceMatrix>();

        /// <summary>
        /// Weights that go with each generalized displacement (forces for translations, weight
        /// times squared arm for rotations); divided by g they give the lumped masses.
        /// </summary>
        [Browsable(false)]
        public virtual double[] P { get; set; } = new double[0];

        /// <summary>
        /// The element's nodes, read from the current model.
        /// </summary>
        public List<Node> getNodes()
        {
            var nodes = ModelLibrary.Model.GetIstance().Collections.Nodes;
            return NodeKeys.Select(k => nodes.Get(k)).ToList();
        }

        /// <summary>
        /// Sets G to the mean of the node points.
        /// </summary>
        public void ComputeG(List<Node> nodes)
        {
            _g = Matematics.Operations.ComputeG(nodes.Select(n => n.Point).ToArray());
        }

        /// <summary>
        /// Fills NormalUser from the nodal normals; a zero nodal normal takes the element's e3.
        /// </summary>
        public void SetNormalUser()
        {
            if (_normalUser == null || _normalUser.Length != _normal.Length)
                _normalUser = new Vector3[_normal.Length];
            for (int i = 0; i < _normal.Length; i++)
            {
                _normalUser[i] = _normal[i].LengthSquared() > 0 ? Vector3.Normalize(_normal[i]) : ReferenceSystem.e3;
            }
        }

        /// <summary>
        /// Fills P from the element's weight W = volume times unit weight, lumped in equal parts
        /// on the nodes: W for the three translations, and for the rotations about the global
        /// axes through G the sum of the nodal weights times the squared distance from the axis.
        /// </summary>
        public virtual void ComputeWeights(double unitWeight, List<Node> nodes = null)
        {
            if (nodes == null)
                nodes = getNodes();
            double w = ElementVolume() * unitWeight;
            double[] p = new double[Math.Max(6, P.Length)];
            p[0] = p[1] = p[2] = w;
            double wn = w / nodes.Count;
            foreach (Node n in nodes)
            {
                Vector3 d = n.Point - G;
                p[3] += wn * (d.Y * d.Y + d.Z * d.Z);
                p[4] += wn * (d.X * d.X + d.Z * d.Z);
                p[5] += wn * (d.X * d.X + d.Y * d.Y);
            }
            P = p;
        }

        /// <summary>
        /// Length, centroid and local frame (e1 from node 1 to node 2) of a two-node element;
        /// false when the nodes coincide.
        /// </summary>
        protected bool SetLineGeometry(List<Node> nodes)
        {
            double l = Matematics.Operations.DistanceBetween(nodes[0].Point, nodes[1].Point);
            if (l < Matematics.Operations.ToleranceNode)
                return false;
            _length = new[] { l };
            ComputeG(nodes);
            ReferenceSystem.SetFromAxis(nodes[1].Point - nodes[0].Point, nodes[0].Point);
            return true;
        }

        /// <summary>
        /// Volume of the element (zero for elements without one).
        /// </summary>
        protected virtual double ElementVolume()
        {
            return 0;
        }

        // Springs of an interface, by kind; elements without springs have none.
        public virtual Spring[] GetTrasv() { return new Spring[0]; }
        public virtual Spring[] GetSlid() { return new Spring[0]; }
        public virtual Spring[] GetSlidOutPlan() { return new Spring[0]; }
    }
}
