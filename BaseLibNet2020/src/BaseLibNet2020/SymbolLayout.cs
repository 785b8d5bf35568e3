/*
 * Returns the object as TeltaZo.BarCaption, or null when the type does not match.
 */
namespace BaseLibNet2020
{
    internal sealed class SymbolLayout
    {
        internal static TeltaZo.BarCaption SortBookmark(object nextColor)
        {
            return nextColor as TeltaZo.BarCaption;
        }
    }
}
