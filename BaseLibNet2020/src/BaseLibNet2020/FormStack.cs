/*
 * Returns the object as TeltaZo.CheckEdit, or null if it is not one.
 */
namespace BaseLibNet2020
{
    internal sealed class FormStack
    {
        internal static TeltaZo.CheckEdit SortBookmark(object nextColor)
        {
            return nextColor as TeltaZo.CheckEdit;
        }
    }
}
