using System;
using Microsoft.Xna.Framework;
using UtilityLibrary.Tipi;

namespace XNALibrary
{
    /// <summary>
    /// Camera of the 3D view: it looks at Target from Position (the view direction reversed,
    /// times Distance) with field of view FieldOfView (radians).
    /// </summary>
    public class Camera
    {
        public Vector3 Target { get; set; }
        public float Distance { get; set; } = 1000;
        public float FieldOfView { get; set; } = (float)(Math.PI / 4);
        public ViewDirectionEnum ViewDirection { get; set; } = ViewDirectionEnum.XY;

        /// <summary>
        /// Unit vector from the camera to the target: down the Z axis for the XY view, along Y
        /// for the XZ view, back along X for the YZ view (Y to the right).
        /// </summary>
        public Vector3 Direction => ViewDirection == ViewDirectionEnum.XY ? -Vector3.UnitZ : ViewDirection == ViewDirectionEnum.ViewYZ ? -Vector3.UnitX : Vector3.UnitY;

        /// <summary>
        /// Axis shown upwards: Y for the XY view, Z for the XZ and YZ views.
        /// </summary>
        public Vector3 Up => ViewDirection == ViewDirectionEnum.XY ? Vector3.UnitY : Vector3.UnitZ;

        public Vector3 Position => Target - Direction * Distance;

        /// <summary>
        /// Length in the model of one pixel of a view height pixels high, on the view plane through the target.
        /// </summary>
        public float PerPixel(float height) => 2 * Distance * (float)Math.Tan(FieldOfView / 2) / height;

        /// <summary>
        /// Distance in pixels between a and b as a view height pixels high shows them (across the view direction).
        /// </summary>
        public float Pixels(Vector3 a, Vector3 b, float height) => (a - b - Vector3.Dot(a - b, Direction) * Direction).Length() / PerPixel(height);

        /// <summary>
        /// Looks along direction at target, keeping the distance.
        /// </summary>
        public void SetView(ViewDirectionEnum direction, Vector3 target)
        {
            ViewDirection = direction;
            Target = target;
        }

        /// <summary>
        /// Targets the centre of the box min-max and moves back until the sphere around the box
        /// fills the field of view.
        /// </summary>
        public void Fit(Vector3 min, Vector3 max)
        {
            Target = (min + max) / 2;
            float radius = Math.Max((max - min).Length() / 2, 1);
            Distance = radius / (float)Math.Sin(FieldOfView / 2);
        }
    }
}
