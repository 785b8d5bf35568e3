using System;
using System.Collections.Generic;
using UtilityLibrary.Tipi;

namespace UtilityLibrary.Units
{
    /// <summary>
    /// A set of display units: the size in base units (N, m, s, rad) of its force, length, time
    /// and angle units. A quantity of dimension F^f L^l T^t A^a is value_base / (F^f L^l T^t A^a)
    /// in this set.
    /// </summary>
    public class UnitSet
    {
        public readonly UnitSetEnum UnitSetEnum;
        private readonly string _force, _length, _time, _angle;
        /// <summary>
        /// Size of one display unit in base units, e.g. 1000 for kN. None may be zero, since Factor
        /// raises them to negative powers.
        /// </summary>
        private readonly double _f, _l, _t, _a;

        public UnitSet(UnitSetEnum unitSetEnum, string force, double f, string length, double l, string time, double t, string angle, double a)
        {
            UnitSetEnum = unitSetEnum;
            _force = force; _f = f;
            _length = length; _l = l;
            _time = time; _t = t;
            _angle = angle; _a = a;
        }

        /// <summary>Exponents of force, length, time and angle of each dimensional figure.</summary>
        private static int[] Dimension(DimensionalFigureEnum figure)
        {
            switch (figure)
            {
                case DimensionalFigureEnum.Length:
                case DimensionalFigureEnum.l:
                case DimensionalFigureEnum.Displacement:
                case DimensionalFigureEnum.Displacements:
                case DimensionalFigureEnum.SpostLength:
                case DimensionalFigureEnum.LINEAR_DISPLACEMENT:
                case DimensionalFigureEnum.Thickness:
                    return new[] { 0, 1, 0, 0 };
                case DimensionalFigureEnum.L:
                case DimensionalFigureEnum.Length2:
                case DimensionalFigureEnum.Area:
                    return new[] { 0, 2, 0, 0 };
                case DimensionalFigureEnum.Curvature:
                    return new[] { 0, -1, 0, 0 };
                case DimensionalFigureEnum.Time:
                    return new[] { 0, 0, 1, 0 };
                case DimensionalFigureEnum.Velocity:
                    return new[] { 0, 1, -1, 0 };
                case DimensionalFigureEnum.Acceleration:
                    return new[] { 0, 1, -2, 0 };
                case DimensionalFigureEnum.Angle:
                    return new[] { 0, 0, 0, 1 };
                case DimensionalFigureEnum.Force:
                case DimensionalFigureEnum.F:
                    return new[] { 1, 0, 0, 0 };
                case DimensionalFigureEnum.ForcePerLength:
                case DimensionalFigureEnum.F_specific:
                case DimensionalFigureEnum.FORCE_LENGHT:
                    return new[] { 1, -1, 0, 0 };
                case DimensionalFigureEnum.Moment:
                case DimensionalFigureEnum.energy:
                    return new[] { 1, 1, 0, 0 };
                case DimensionalFigureEnum.Stress:
                case DimensionalFigureEnum.Sigma:
                case DimensionalFigureEnum.Pressure:
                case DimensionalFigureEnum.Rf:
                    return new[] { 1, -2, 0, 0 };
                case DimensionalFigureEnum.MassLinearConcentrated:
                    // F T² / L² in N, s and m is kg/m, a mass per length.
                    return new[] { 1, -2, 2, 0 };
                // A figure not listed here also lands in this branch, so it is shown unconverted
                // and with no symbol.
                default:
                    // Pure numbers: strains, ratios, the safety-level legends.
                    return new[] { 0, 0, 0, 0 };
            }
        }

        private double Factor(DimensionalFigureEnum figure)
        {
            int[] d = Dimension(figure);
            // Example: Stress {1,-2,0,0} in kN and m gives 1000 × 1⁻² = 1000, so 2.5e6 N/m² is
            // shown as 2500 kN/m².
            return Math.Pow(_f, d[0]) * Math.Pow(_l, d[1]) * Math.Pow(_t, d[2]) * Math.Pow(_a, d[3]);
        }

        public double ConvertFromBase(double value, DimensionalFigureEnum figure)
        {
            return value / Factor(figure);
        }

        public float ConvertFromBase(float value, DimensionalFigureEnum figure)
        {
            // The division is done in double and only the result is cast to float.
            return (float)(value / Factor(figure));
        }

        public float ConvertToBase(float value, DimensionalFigureEnum figure)
        {
            // This is the inverse of ConvertFromBase: multiplying by the same factor returns the
            // base value.
            return (float)(value * Factor(figure));
        }

        /// <summary>Unit symbol of the figure in this set, e.g. "kN/m²"; "" for pure numbers.</summary>
        public string GetSymbol(DimensionalFigureEnum figure)
        {
            int[] d = Dimension(figure);
            string[] units = { _force, _length, _time, _angle };
            var num = new List<string>();
            var den = new List<string>();
            for (int i = 0; i < 4; i++)
            {
                if (d[i] == 0) continue;
                // The exponent's sign picks the side and its size the power, e.g. Acceleration
                // {0,1,-2,0} in m and s gives "m/s²".
                string u = units[i] + Power(Math.Abs(d[i]));
                (d[i] > 0 ? num : den).Add(u);
            }
            if (num.Count == 0 && den.Count == 0) return "";
            // With only denominator units the symbol starts with "1", e.g. Curvature gives "1/m".
            string s = num.Count == 0 ? "1" : string.Join(" ", num);
            return den.Count == 0 ? s : s + "/" + string.Join(" ", den);
        }

        private static string Power(int p)
        {
            // Powers above 3 are written as "^p", e.g. "^4".
            return p == 1 ? "" : p == 2 ? "²" : p == 3 ? "³" : "^" + p;
        }

        public override string ToString()
        {
            return _force + ", " + _length + ", " + _time + ", " + _angle;
        }
    }
}
