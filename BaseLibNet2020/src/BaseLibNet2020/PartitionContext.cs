/*
 * Views an object as a DevExpress BinaryOperator, returning null for other criteria or for a null
 * input.
 */
namespace BaseLibNet2020
{
    internal sealed class PartitionContext
    {
        internal static DevExpress.Data.Filtering.BinaryOperator SortBookmark(object nextColor)
        {
            return nextColor as DevExpress.Data.Filtering.BinaryOperator;
        }
    }
}
