using System;
using System.Collections.Generic;
using System.Globalization;
using UtilityLibrary.Tipi;

namespace UtilityLibrary.Units
{
    /// <summary>The unit sets and the default one, in which values are shown and typed.</summary>
    public static class UnitsManagement
    {
        private const double Deg = Math.PI / 180.0;

        private static readonly Dictionary<UnitSetEnum, UnitSet> _sets = new Dictionary<UnitSetEnum, UnitSet>
        {
            { UnitSetEnum.Si_Unit_Rad, new UnitSet(UnitSetEnum.Si_Unit_Rad, "N", 1, "m", 1, "s", 1, "rad", 1) },
            { UnitSetEnum.Si_kN_mm_s, new UnitSet(UnitSetEnum.Si_kN_mm_s, "kN", 1000, "mm", 0.001, "s", 1, "rad", 1) },
            { UnitSetEnum.Si_N_m_deg, new UnitSet(UnitSetEnum.Si_N_m_deg, "N", 1, "m", 1, "s", 1, "deg", Deg) },
            { UnitSetEnum.Si_kN_m_deg, new UnitSet(UnitSetEnum.Si_kN_m_deg, "kN", 1000, "m", 1, "s", 1, "deg", Deg) },
            { UnitSetEnum.Si_kN_mm_deg, new UnitSet(UnitSetEnum.Si_kN_mm_deg, "kN", 1000, "mm", 0.001, "s", 1, "deg", Deg) }
        };

        /// <summary>The set values are shown in.</summary>
        public static UnitSet UnitSetDefault = _sets[UnitSetEnum.Si_kN_m_deg];

        /// <summary>
        /// The set of the enum value. DEFAULT (and unknow) is the default set; Others is the base
        /// units, for values taken as they are.
        /// </summary>
        public static UnitSet GetUnitSetByUnitSetEnum(UnitSetEnum unitSetEnum)
        {
            UnitSet set;
            if (_sets.TryGetValue(unitSetEnum, out set))
                return set;
            return unitSetEnum == UnitSetEnum.Others ? _sets[UnitSetEnum.Si_Unit_Rad] : UnitSetDefault;
        }

        public static void SetUnitSetDefaultByUnitSetEnum(UnitSetEnum unitSetEnum)
        {
            UnitSetDefault = GetUnitSetByUnitSetEnum(unitSetEnum);
        }

        /// <summary>value in the default set.</summary>
        public static float ConvertFromBase(float value, DimensionalFigureEnum figure)
        {
            return UnitSetDefault.ConvertFromBase(value, figure);
        }

        /// <summary>value in the default set, with decimals digits and, with withSymbol, its unit.</summary>
        public static string ConvertFromBaseToString(double value, DimensionalFigureEnum figure, bool withSymbol, int decimals)
        {
            string s = UnitSetDefault.ConvertFromBase(value, figure).ToString("F" + decimals, CultureInfo.CurrentCulture);
            string symbol = UnitSetDefault.GetSymbol(figure);
            return withSymbol && symbol != "" ? s + " " + symbol : s;
        }
    }
}
