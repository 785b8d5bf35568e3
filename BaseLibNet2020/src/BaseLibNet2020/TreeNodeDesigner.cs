/*
 * Returns the object as TeltaZo.IRWDataField, or null if it does not implement it.
 */
namespace BaseLibNet2020
{
    internal sealed class TreeNodeDesigner
    {
        internal static TeltaZo.IRWDataField SortBookmark(object nextColor)
        {
            return nextColor as TeltaZo.IRWDataField;
        }
    }
}
