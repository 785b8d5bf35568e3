namespace TeltaZo
{
    public static class MyUti
    {
        /// <summary>
        /// The value, or defaultValue when it is the int null marker (Defs.NullI).
        /// </summary>
        public static int Nz(int value, int defaultValue)
        {
            return Defs.IsNull(value) ? defaultValue : value;
        }

        /// <summary>
        /// The measure unit of a number definition as a quoted literal of a numeric edit mask,
        /// e.g. "'kN/m'".
        /// </summary>
        public static string UnitMask(AutoFieldsControl.NumberDefinitionAttribute definition)
        {
            return "'" + definition.measureUnit.Replace("'", "\\'") + "'";
        }
    }
}
