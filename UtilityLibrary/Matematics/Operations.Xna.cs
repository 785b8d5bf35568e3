using System;
using Microsoft.Xna.Framework;

namespace UtilityLibrary.Matematics
{
    // Vector geometry on the XNA types.
    public static partial class Operations
    {
        public static float DistanceBetween(Vector3 a, Vector3 b)
        {
            return Vector3.Distance(a, b);
        }

        /// <summary>Centroid of the points.</summary>
        public static Vector3 ComputeG(Vector3[] points)
        {
            Vector3 sum = Vector3.Zero;
            foreach (Vector3 p in points)
                sum += p;
            return sum / points.Length;
        }

        /// <summary>
        /// Plane through three points as (nx, ny, nz, d) with a unit normal n = (b - a) × (c - a)
        /// and n·p + d = 0 on the plane.
        /// </summary>
        public static Vector4 GetPlane(Vector3 a, Vector3 b, Vector3 c)
        {
            return GetPlane(a, Vector3.Cross(b - a, c - a));
        }

        /// <summary>Plane through point with the given normal, as (nx, ny, nz, d), n made unit.</summary>
        public static Vector4 GetPlane(Vector3 point, Vector3 normal)
        {
            Vector3 n = Vector3.Normalize(normal);
            return new Vector4(n.X, n.Y, n.Z, -Vector3.Dot(n, point));
        }

        /// <summary>
        /// Point where the line of the ray meets the plane (nx, ny, nz, d); false when the ray is
        /// parallel to the plane.
        /// </summary>
        public static bool FindIntersectionRayAndPlane(Vector4 plane, Ray ray, out Vector3 point)
        {
            var n = new Vector3(plane.X, plane.Y, plane.Z);
            float den = Vector3.Dot(n, ray.Direction);
            if (Math.Abs(den) < 1e-9f)
            {
                point = Vector3.Zero;
                return false;
            }
            float t = -(Vector3.Dot(n, ray.Position) + plane.W) / den;
            point = ray.Position + t * ray.Direction;
            return true;
        }

        /// <summary>
        /// Coordinates of p in the plane of n0, n1, n2: origin n0, x along n1 - n0, y normal to x
        /// in the plane, toward n2.
        /// </summary>
        public static void ConvertVector3ToVector2(Vector3 n0, Vector3 n1, Vector3 n2, Vector3 p, ref Vector2 result)
        {
            Vector3 e1, e2;
            PlaneAxes(n0, n1, n2, out e1, out e2);
            result = new Vector2(Vector3.Dot(p - n0, e1), Vector3.Dot(p - n0, e2));
        }

        /// <summary>The inverse of ConvertVector3ToVector2.</summary>
        public static void ConvertVector2ToVector3(Vector3 n0, Vector3 n1, Vector3 n2, Vector2 p, ref Vector3 result)
        {
            Vector3 e1, e2;
            PlaneAxes(n0, n1, n2, out e1, out e2);
            result = n0 + p.X * e1 + p.Y * e2;
        }

        private static void PlaneAxes(Vector3 n0, Vector3 n1, Vector3 n2, out Vector3 e1, out Vector3 e2)
        {
            e1 = Vector3.Normalize(n1 - n0);
            Vector3 e3 = Vector3.Normalize(Vector3.Cross(n1 - n0, n2 - n0));
            e2 = Vector3.Cross(e3, e1);
        }

        /// <summary>
        /// Eigenvalues, in ascending order, of the symmetric 3x3 block (M11..M33) of m, by Jacobi
        /// rotations; e.g. the principal stresses of a stress tensor.
        /// </summary>
        public static void GetEigenvalues(Matrix m, out float[] eigenvalues)
        {
            double[,] a = { { m.M11, m.M12, m.M13 }, { m.M21, m.M22, m.M23 }, { m.M31, m.M32, m.M33 } };
            for (int sweep = 0; sweep < 50; sweep++)
            {
                double off = a[0, 1] * a[0, 1] + a[0, 2] * a[0, 2] + a[1, 2] * a[1, 2];
                if (off < 1e-20)
                    break;
                for (int p = 0; p < 2; p++)
                    for (int q = p + 1; q < 3; q++)
                    {
                        if (a[p, q] == 0)
                            continue;
                        double theta = (a[q, q] - a[p, p]) / (2 * a[p, q]);
                        double t = Math.Sign(theta == 0 ? 1 : theta) / (Math.Abs(theta) + Math.Sqrt(theta * theta + 1));
                        double c = 1 / Math.Sqrt(t * t + 1), s = t * c;
                        for (int k = 0; k < 3; k++)
                        {
                            double akp = a[k, p], akq = a[k, q];
                            a[k, p] = c * akp - s * akq;
                            a[k, q] = s * akp + c * akq;
                        }
                        for (int k = 0; k < 3; k++)
                        {
                            double apk = a[p, k], aqk = a[q, k];
                            a[p, k] = c * apk - s * aqk;
                            a[q, k] = s * apk + c * aqk;
                        }
                    }
            }
            eigenvalues = new[] { (float)a[0, 0], (float)a[1, 1], (float)a[2, 2] };
            Array.Sort(eigenvalues);
        }
    }
}
