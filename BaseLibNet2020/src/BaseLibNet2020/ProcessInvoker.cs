/*
 * Views an object as TeltaZo.LinkLabelControlViewInfo with as, giving null when the type differs.
 */
namespace BaseLibNet2020
{
    internal sealed class ProcessInvoker
    {
        internal static TeltaZo.LinkLabelControlViewInfo SortBookmark(object nextColor)
        {
            return nextColor as TeltaZo.LinkLabelControlViewInfo;
        }
    }
}
