using Microsoft.Xna.Framework;
using TeltaZo;

namespace Objects
{
    /// <summary>
    /// Local orthonormal frame of an element: axes e1, e2, e3 and origin, in global coordinates.
    /// A new frame coincides with the global one.
    /// </summary>
    public class ReferenceSystem
    {
        [Serialize("e1")]
        public Vector3 e1 { get; set; } = Vector3.UnitX;
        [Serialize("e2")]
        public Vector3 e2 { get; set; } = Vector3.UnitY;
        [Serialize("e3")]
        public Vector3 e3 { get; set; } = Vector3.UnitZ;
        [Serialize("Origin")]
        public Vector3 Origin { get; set; } = Vector3.Zero;

        public void Set(Vector3 e1, Vector3 e2, Vector3 e3, Vector3 origin)
        {
            this.e1 = e1;
            this.e2 = e2;
            this.e3 = e3;
            Origin = origin;
        }

        /// <summary>
        /// Frame with e1 along axis and origin at origin: e3 is the global Z made normal to e1
        /// (the global X when the axis is vertical), e2 = e3 × e1.
        /// </summary>
        public void SetFromAxis(Vector3 axis, Vector3 origin)
        {
            Vector3 a = Vector3.Normalize(axis);
            Vector3 up = System.Math.Abs(a.Z) > 0.999f ? Vector3.UnitX : Vector3.UnitZ;
            Vector3 n = Vector3.Normalize(up - a * Vector3.Dot(up, a));
            Set(a, Vector3.Cross(n, a), n, origin);
        }

        /// <summary>
        /// Global position of the point whose local coordinates are v.
        /// </summary>
        public Vector3 GetVector3InGlobalReferenceSystem(Vector3 v)
        {
            return Origin + e1 * v.X + e2 * v.Y + e3 * v.Z;
        }
    }
}
