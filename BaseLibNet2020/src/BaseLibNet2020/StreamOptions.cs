/*
 * Hard-casts to TeltaZo.IRDataField; MenuItemSite does the same conversion but returns null
 * instead.
 */
namespace BaseLibNet2020
{
    internal sealed class StreamOptions
    {
        internal static TeltaZo.IRDataField SortBookmark(object nextColor)
        {
            return (TeltaZo.IRDataField)nextColor;
        }
    }
}
