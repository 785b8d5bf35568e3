/*
 * Returns the object as TeltaZo.LinkLabelControl, or null when it is not one.
 */
namespace BaseLibNet2020
{
    internal sealed class TextFileHelper
    {
        internal static TeltaZo.LinkLabelControl SortBookmark(object nextColor)
        {
            return nextColor as TeltaZo.LinkLabelControl;
        }
    }
}
