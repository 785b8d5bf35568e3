namespace BaseLibNet2020
{
    internal sealed class ActivityList
    {
        /// <summary>
        /// Never assigned here, so it stays null.
        /// </summary>
        internal static readonly ActivityList nextColor;
    }
}
