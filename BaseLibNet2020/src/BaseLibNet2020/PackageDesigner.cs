/*
 * Returns the object as TeltaZo.ColorEdit, or null when the type does not match.
 */
namespace BaseLibNet2020
{
    internal sealed class PackageDesigner
    {
        internal static TeltaZo.ColorEdit SortBookmark(object nextColor)
        {
            return nextColor as TeltaZo.ColorEdit;
        }
    }
}
