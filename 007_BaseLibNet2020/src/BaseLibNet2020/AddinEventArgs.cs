namespace BaseLibNet2020
{
    internal sealed class AddinEventArgs
    {
        /// <summary>
        /// Never assigned here, so it stays null.
        /// </summary>
        internal static readonly AddinEventArgs nextColor;
    }
}
