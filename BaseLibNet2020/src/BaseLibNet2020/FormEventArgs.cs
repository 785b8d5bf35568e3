/*
 * Returns the object as TeltaZo.Expander, or null when the type does not match.
 */
namespace BaseLibNet2020
{
    internal sealed class FormEventArgs
    {
        internal static TeltaZo.Expander SortBookmark(object nextColor)
        {
            return nextColor as TeltaZo.Expander;
        }
    }
}
