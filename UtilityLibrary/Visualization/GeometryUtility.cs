using System;

namespace UtilityLibrary.Visualization.Geometry
{
    public static class GeometryUtility
    {
        /// <summary>
        /// In-plane normal of an edge of a shell element whose nodal normals differ: the unit
        /// vector of the mean normal (ni + nj) crossed with the edge direction x.
        /// </summary>
        public static void GeometricCorrectionVertex(double[] x, double[] ni, double[] nj, out double nix, out double niy, out double niz)
        {
            double bx = ni[0] + nj[0], by = ni[1] + nj[1], bz = ni[2] + nj[2];
            nix = by * x[2] - bz * x[1];
            niy = bz * x[0] - bx * x[2];
            niz = bx * x[1] - by * x[0];
            double l = Math.Sqrt(nix * nix + niy * niy + niz * niz);
            if (l > 0)
            {
                nix /= l;
                niy /= l;
                niz /= l;
            }
        }
    }
}
