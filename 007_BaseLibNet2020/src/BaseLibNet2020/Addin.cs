namespace BaseLibNet2020
{
    internal sealed class Addin
    {
        /// <summary>
        /// Never assigned here, so it stays null.
        /// </summary>
        protected internal static readonly Addin nextColor;
    }
}
