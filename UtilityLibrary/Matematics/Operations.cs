using System;
using System.Globalization;

namespace UtilityLibrary.Matematics
{
    /// <summary>
    /// Small numeric helpers: trigonometry in radians rounded to a number of digits, degrees,
    /// rounding, parsing, arc lengths; the vector geometry is in Operations.Xna.cs.
    /// </summary>
    public static partial class Operations
    {
        /// <summary>Gravity acceleration in base units (m/s²).</summary>
        public static float g = 9.81f;

        /// <summary>Two nodes closer than this are the same node (DefaultValues.ToleranceNode).</summary>
        public static float ToleranceNode
        {
            get { return DefaultValues.ToleranceNode; }
        }

        public static float sq(float x)
        {
            return x * x;
        }

        public static float sqrt(float x)
        {
            return (float)Math.Sqrt(x);
        }

        /// <summary>Nearest integer, halves away from zero.</summary>
        public static int Arrotonda(double x)
        {
            return (int)Math.Round(x, MidpointRounding.AwayFromZero);
        }

        /// <summary>value rounded to digits decimals and written with format and that many decimals ("F", 2: "3.14").</summary>
        public static string ArrotondaNumero(this double value, int digits, string format)
        {
            return Math.Round(value, digits).ToString(format + digits);
        }

        /// <summary>acos of x rounded to digits decimals; x is clamped to [-1, 1] first.</summary>
        public static float Acos(float x, int digits)
        {
            return (float)Math.Round(Math.Acos(Math.Max(-1f, Math.Min(1f, x))), digits);
        }

        public static float Cos(float angle, int digits)
        {
            return (float)Math.Round(Math.Cos(angle), digits);
        }

        public static float Sin(float angle, int digits)
        {
            return (float)Math.Round(Math.Sin(angle), digits);
        }

        /// <summary>acos in degrees.</summary>
        public static float Acosd(float x)
        {
            return (float)(Math.Acos(Math.Max(-1f, Math.Min(1f, x))) * 180.0 / Math.PI);
        }

        /// <summary>asin in degrees.</summary>
        public static float Asind(float x)
        {
            return (float)(Math.Asin(Math.Max(-1f, Math.Min(1f, x))) * 180.0 / Math.PI);
        }

        /// <summary>
        /// Length of the arc of the ellipse x = a cos t, y = b sin t from t = tetaStart to tetaEnd,
        /// by Simpson's rule on 200 intervals.
        /// </summary>
        public static float LArcoEllisse(float tetaStart, float tetaEnd, float a, float b)
        {
            const int n = 200;
            double h = (tetaEnd - tetaStart) / n, sum = 0;
            for (int i = 0; i <= n; i++)
            {
                double t = tetaStart + i * h;
                double f = Math.Sqrt(sq(a) * Math.Pow(Math.Sin(t), 2) + sq(b) * Math.Pow(Math.Cos(t), 2));
                sum += (i == 0 || i == n ? 1 : (i % 2 == 1 ? 4 : 2)) * f;
            }
            return (float)(sum * h / 3);
        }

        /// <summary>
        /// Abscissa (0 to length) of the i-th of count section changes along a beam: the points
        /// halfway between consecutive integration points, given in natural coordinates (-1 to 1).
        /// </summary>
        public static double GetAbscissaDiscontinuity(double[] integrationPoints, int i, int count, double length)
        {
            double xi = i + 1 < integrationPoints.Length ? (integrationPoints[i] + integrationPoints[i + 1]) / 2 : integrationPoints[integrationPoints.Length - 1];
            return length * (1 + xi) / 2;
        }

        /// <summary>Parses a number written with either '.' or ',' as decimal separator.</summary>
        public static bool TryParseFloat(string text, ref float value)
        {
            float v;
            if (float.TryParse((text ?? "").Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out v))
            {
                value = v;
                return true;
            }
            return false;
        }

        public static bool TryParseDouble(string text, ref double value)
        {
            double v;
            if (double.TryParse((text ?? "").Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out v))
            {
                value = v;
                return true;
            }
            return false;
        }
    }
}
