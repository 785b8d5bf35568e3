/*
 * Returns the object as TeltaZo.LabelControl, or null when it is not one.
 */
namespace BaseLibNet2020
{
    internal sealed class EditorProvider
    {
        internal static TeltaZo.LabelControl SortBookmark(object nextColor)
        {
            return nextColor as TeltaZo.LabelControl;
        }
    }
}
