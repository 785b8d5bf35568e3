/*
 * Returns the object as TeltaZo.IRWField, or null when the type does not match.
 */
namespace BaseLibNet2020
{
    internal sealed class ViewEventArgs
    {
        internal static TeltaZo.IRWField SortBookmark(object nextColor)
        {
            return nextColor as TeltaZo.IRWField;
        }
    }
}
