/*
 * Soft-casts to OperandProperty; StreamCollection does the same conversion but throws on a
 * mismatch.
 */
namespace BaseLibNet2020
{
    internal sealed class ImageStream
    {
        internal static DevExpress.Data.Filtering.OperandProperty SortBookmark(object nextColor)
        {
            return nextColor as DevExpress.Data.Filtering.OperandProperty;
        }
    }
}
