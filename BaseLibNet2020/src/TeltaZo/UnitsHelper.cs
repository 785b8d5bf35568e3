using System;
using System.Collections.Generic;

namespace TeltaZo
{
    public static class UnitsHelper
    {
        /// <summary>
        /// The decimals to show value in unit: the decimals the value holds (trailing zeros
        /// dropped, at most 8), scaled by the unit's factor as MathUti.ScaleDecimals does.
        /// </summary>
        public static int GuessDecimals(decimal value, string unit, Dictionary<object, double> unitFactors, bool invert)
        {
            decimal normalized = value / 1.0000000000000000000000000000m;
            int decimals = (decimal.GetBits(normalized)[3] >> 16) & 0xFF;
            return MathUti.ScaleDecimals(Math.Min(decimals, 8), unit, unitFactors, invert);
        }
    }
}
