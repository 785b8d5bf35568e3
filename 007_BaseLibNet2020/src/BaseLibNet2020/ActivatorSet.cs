namespace BaseLibNet2020
{
    internal sealed class ActivatorSet
    {
        /// <summary>
        /// Never assigned here, so it stays null.
        /// </summary>
        internal static readonly ActivatorSet nextColor;
    }
}
