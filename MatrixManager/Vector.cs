using System;

namespace MatrixManager
{
    /// <summary>
    /// Dense vector of doubles. The operators return new vectors; Multiply, Zero and CopyFrom
    /// change this one.
    /// </summary>
    public class Vector
    {
        private readonly double[] _v;

        public Vector(int size)
        {
            _v = new double[size];
        }

        public Vector(Vector other)
        {
            // The clone gives each vector its own array, so writing to one never changes the
            // other.
            _v = (double[])other._v.Clone();
        }

        public int sz
        {
            get { return _v.Length; }
        }

        public double this[int i]
        {
            get { return _v[i]; }
            set { _v[i] = value; }
        }

        public void CopyFrom(Vector other)
        {
            // Copies only the overlapping length. Copying a 5-element vector into a 3-element one
            // takes the first 3 values. A shorter source leaves the tail of this vector unchanged.
            Array.Copy(other._v, _v, Math.Min(_v.Length, other._v.Length));
        }

        public void Multiply(double factor)
        {
            for (int i = 0; i < _v.Length; i++)
                _v[i] *= factor;
        }

        public void Zero()
        {
            Array.Clear(_v, 0, _v.Length);
        }

        /// <summary>Largest component, or largest absolute value when abs is true.</summary>
        public double Max(bool abs)
        {
            // An empty vector returns negative infinity.
            double max = double.NegativeInfinity;
            for (int i = 0; i < _v.Length; i++)
                max = Math.Max(max, abs ? Math.Abs(_v[i]) : _v[i]);
            return max;
        }

        /// <summary>Dot product.</summary>
        public static double operator ^(Vector a, Vector b)
        {
            if (a.sz != b.sz)
                throw new ArgumentException("Vector sizes differ.");
            double s = 0.0;
            for (int i = 0; i < a._v.Length; i++)
                s += a._v[i] * b._v[i];
            return s;
        }

        public static Vector operator *(Vector a, double factor)
        {
            // Scales a clone, so the operand keeps its values.
            Vector r = new Vector(a);
            r.Multiply(factor);
            return r;
        }

        public static Vector operator +(Vector a, Vector b)
        {
            if (a.sz != b.sz)
                throw new ArgumentException("Vector sizes differ.");
            // Starts from a clone of a, so neither operand is changed.
            Vector r = new Vector(a);
            for (int i = 0; i < r._v.Length; i++)
                r._v[i] += b._v[i];
            return r;
        }
    }
}
