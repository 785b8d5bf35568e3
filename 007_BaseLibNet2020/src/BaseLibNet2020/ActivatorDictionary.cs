namespace BaseLibNet2020
{
    internal sealed class ActivatorDictionary
    {
        /// <summary>
        /// Never assigned here, so it stays null.
        /// </summary>
        protected internal static readonly ActivatorDictionary nextColor;
    }
}
