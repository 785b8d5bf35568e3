using System.Collections.Generic;
using System.ComponentModel;
using MatrixManager;
using Microsoft.Xna.Framework;
using TeltaZo;

namespace Objects
{
    /// <summary>
    /// Remaining piece of Vertex (VertexClass.cs): degrees of freedom, weights, model points and
    /// persistence.
    /// </summary>
    public partial class Vertex
    {
        /// <summary>
        /// Six afference lists: the three translations and three rotations of the element.
        /// </summary>
        [Browsable(false)]
        public override List<AfferenceMatrix> Aff { get => _aff; set => _aff = value; }

        [Browsable(false)]
        public override double[] P { get => _p; set => _p = value; }

        /// <summary>
        /// Nodes (and, in slot 3, the centroid) of the element that are model points.
        /// </summary>
        [Browsable(false)]
        public bool[] ModelPoints { get => _modelPoints; set => _modelPoints = value; }

        /// <summary>
        /// End points of the line along which a line load template is applied to the element.
        /// </summary>
        [Browsable(false)]
        public Vector3[] LoadTemplateLinePoints { get => _loadTemplateLinePoints; set => _loadTemplateLinePoints = value; }

        protected override double ElementVolume()
        {
            return GetVolume();
        }

        public void Read(ISerializerReader reader)
        {
            this.ReadProperties(reader);
        }

        public void Write(ISerializerWriter writer)
        {
            this.WriteProperties(writer);
        }
    }
}
