/*
 * Returns the object as TeltaZo.EditDefault, or null when the type does not match.
 */
namespace BaseLibNet2020
{
    internal sealed class PackageStream
    {
        internal static TeltaZo.EditDefault SortBookmark(object nextColor)
        {
            return nextColor as TeltaZo.EditDefault;
        }
    }
}
