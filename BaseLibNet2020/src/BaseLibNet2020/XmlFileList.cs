/*
 * Returns the object as TeltaZo.IVisible, or null if it does not implement it.
 */
namespace BaseLibNet2020
{
    internal sealed class XmlFileList
    {
        internal static TeltaZo.IVisible SortBookmark(object nextColor)
        {
            return nextColor as TeltaZo.IVisible;
        }
    }
}
