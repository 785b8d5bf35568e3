using System.Globalization;
using UtilityLibrary.Tipi;

namespace CommonIDEControls.CustomStandard
{
    /// <summary>
    /// The rules of UnitsControl.Validation: null when value passes, else the reason (no WPF here).
    /// </summary>
    public static class ValueValidation
    {
        /// <summary>
        /// Returns null when the value passes the rule, else the reason. NaN fails every rule
        /// except none, because each comparison with NaN is false.
        /// </summary>
        public static string Check(ValidationTypeEnum rule, float value, float min, float max)
        {
            switch (rule)
            {
                case ValidationTypeEnum.none:
                    return null;
                case ValidationTypeEnum.PositiveNumber:
                    return value > 0 ? null : "must be greater than 0";
                case ValidationTypeEnum.ValidMin:
                    return value > min ? null : "must be greater than " + Text(min);
                case ValidationTypeEnum.ValidMinBorder:
                case ValidationTypeEnum.MinBiggerThanF:
                case ValidationTypeEnum.ValueGreaterEqualThanMin:
                    return value >= min ? null : "must be greater than or equal to " + Text(min);
                case ValidationTypeEnum.ValidMinMax:
                    return value > min && value < max ? null : "must be between " + Text(min) + " and " + Text(max) + " (excluded)";
                // Any other rule is the closed range check, min and max included.
                default:
                    return value >= min && value <= max ? null : "must be between " + Text(min) + " and " + Text(max);
            }
        }

        private static string Text(float v)
        {
            // Six significant digits in the user's culture, so 0.1234567 shows as "0.123457" and
            // the decimal separator matches what the user types.
            return v.ToString("G6", CultureInfo.CurrentCulture);
        }
    }
}
