/*
 * Returns the object as TeltaZo.MemoEdit, or null when the type does not match.
 */
namespace BaseLibNet2020
{
    internal sealed class ViewScope
    {
        internal static TeltaZo.MemoEdit SortBookmark(object nextColor)
        {
            return nextColor as TeltaZo.MemoEdit;
        }
    }
}
