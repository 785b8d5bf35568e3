/*
 * Views an object as TeltaZo.IFieldChangeEvent, returning null when it does not implement it.
 */
namespace BaseLibNet2020
{
    internal sealed class PackageContext
    {
        internal static TeltaZo.IFieldChangeEvent SortBookmark(object nextColor)
        {
            return nextColor as TeltaZo.IFieldChangeEvent;
        }
    }
}
