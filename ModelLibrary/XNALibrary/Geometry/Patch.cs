namespace XNALibrary.Geometry
{
    /// <summary>
    /// Colour-map limits shared by the result patches: the range of the main map and of the
    /// second map (slid). Cleared limits are open (+∞, -∞) and grow with the values mapped;
    /// limits set by the user stay fixed.
    /// </summary>
    public partial class Patch
    {
        public static float MapMinValue { get; private set; } = float.PositiveInfinity;
        public static float MapMaxValue { get; private set; } = float.NegativeInfinity;
        public static float MapMinValue2 { get; private set; } = float.PositiveInfinity;
        public static float MapMaxValue2 { get; private set; } = float.NegativeInfinity;
        static bool _minFixed, _maxFixed, _minFixed2, _maxFixed2;

        public static void ClearMapValues()
        {
            MapMinValue = MapMinValue2 = float.PositiveInfinity;
            MapMaxValue = MapMaxValue2 = float.NegativeInfinity;
            _minFixed = _maxFixed = _minFixed2 = _maxFixed2 = false;
        }

        public static void SetMapValues(float? maxValue, float? minValue)
        {
            _maxFixed = maxValue.HasValue;
            _minFixed = minValue.HasValue;
            if (maxValue.HasValue) MapMaxValue = maxValue.Value;
            if (minValue.HasValue) MapMinValue = minValue.Value;
        }

        public static void SetMapValues2(float? maxValue, float? minValue)
        {
            _maxFixed2 = maxValue.HasValue;
            _minFixed2 = minValue.HasValue;
            if (maxValue.HasValue) MapMaxValue2 = maxValue.Value;
            if (minValue.HasValue) MapMinValue2 = minValue.Value;
        }

        /// <summary>
        /// Widens the open limits of the main (second == false) or second map to hold value.
        /// </summary>
        public static void AddMapValue(float value, bool second = false)
        {
            if (!second)
            {
                if (!_minFixed && value < MapMinValue) MapMinValue = value;
                if (!_maxFixed && value > MapMaxValue) MapMaxValue = value;
            }
            else
            {
                if (!_minFixed2 && value < MapMinValue2) MapMinValue2 = value;
                if (!_maxFixed2 && value > MapMaxValue2) MapMaxValue2 = value;
            }
        }
    }
}
