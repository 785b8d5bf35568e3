using Microsoft.Xna.Framework;
using UtilityLibrary.Matematics;
using UtilityLibrary.Visualization.Geometry;
using Xunit;

namespace Tests.Utility
{
    public class GeometryTests
    {
        [Fact]
        public void RayMeetsThePlaneThroughThreePoints()
        {
            Vector4 plane = Operations.GetPlane(new Vector3(0, 0, 2), new Vector3(1, 0, 2), new Vector3(0, 1, 2));
            // The plane is (a, b, c, d) with ax + by + cz + d = 0; z = 2 gives (0, 0, 1, −2).
            Assert.Equal(new Vector4(0, 0, 1, -2), plane);
            // A ray from z = 5 going down meets z = 2 at (1, 1, 2).
            Assert.True(Operations.FindIntersectionRayAndPlane(plane, new Ray(new Vector3(1, 1, 5), new Vector3(0, 0, -1)), out Vector3 p));
            Assert.Equal(new Vector3(1, 1, 2), p);
            // A ray parallel to the plane has no intersection.
            Assert.False(Operations.FindIntersectionRayAndPlane(plane, new Ray(new Vector3(1, 1, 5), new Vector3(1, 0, 0)), out p));
        }

        [Fact]
        public void PointsGoToThePlaneOfAQuadAndBack()
        {
            Vector3 n0 = new Vector3(1, 0, 0), n1 = new Vector3(1, 2, 0), n2 = new Vector3(1, 2, 3);
            Vector2 local = Vector2.Zero;
            // The offset (0, 1, 1) from n0 is 1 along n0→n1 and 1 across it, in the plane of the
            // three nodes.
            Operations.ConvertVector3ToVector2(n0, n1, n2, new Vector3(1, 1, 1), ref local);
            Assert.Equal(new Vector2(1, 1), local);
            Vector3 back = Vector3.Zero;
            Operations.ConvertVector2ToVector3(n0, n1, n2, local, ref back);
            Assert.Equal(new Vector3(1, 1, 1), back);
            // This is the mean of the three nodes: y = (0 + 2 + 2) / 3 = 4/3.
            Assert.Equal(new Vector3(1, 4f / 3, 1), Operations.ComputeG(new[] { n0, n1, n2 }));
            Assert.Equal(2f, Operations.DistanceBetween(n0, n1));
        }

        [Fact]
        public void PrincipalStressesAreTheEigenvaluesOfTheTensor()
        {
            // The upper 3 × 3 block [[2,1,0],[1,2,0],[0,0,3]] has eigenvalues 1, 3, 3; M44 only
            // fills the homogeneous slot.
            var m = new Matrix { M11 = 2, M22 = 2, M33 = 3, M12 = 1, M21 = 1, M44 = 1 };
            Operations.GetEigenvalues(m, out float[] eig);
            // Eigenvalues come back in ascending order.
            Assert.Equal(1f, eig[0], 4);
            Assert.Equal(3f, eig[1], 4);
            Assert.Equal(3f, eig[2], 4);
        }

        [Fact]
        public void EdgeNormalIsInThePlaneOfTheMeanNormal()
        {
            GeometryUtility.GeometricCorrectionVertex(new double[] { 1, 0, 0 }, new double[] { 0, 0, 1 }, new double[] { 0, 1, 1 }, out double x, out double y, out double z);
            Assert.Equal(0, x, 9);
            // The expected vector is unit length: 4/5 + 1/5 = 1.
            Assert.Equal(2 / System.Math.Sqrt(5), y, 9);
            Assert.Equal(-1 / System.Math.Sqrt(5), z, 9);
        }
    }
}
