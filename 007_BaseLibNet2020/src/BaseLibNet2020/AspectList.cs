namespace BaseLibNet2020
{
    internal sealed class AspectList
    {
        /// <summary>
        /// Never assigned here, so it stays null.
        /// </summary>
        protected internal static readonly AspectList nextColor;
    }
}
