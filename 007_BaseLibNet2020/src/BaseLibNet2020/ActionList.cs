namespace BaseLibNet2020
{
    internal sealed class ActionList
    {
        /// <summary>
        /// Never assigned here, so it stays null.
        /// </summary>
        protected internal static readonly ActionList nextColor;
    }
}
