/*
 * Soft-casts to FunctionOperator with as; DialogDictionary does the same conversion but throws
 * instead of returning null.
 */
namespace BaseLibNet2020
{
    internal sealed class GroupDesigner
    {
        internal static DevExpress.Data.Filtering.FunctionOperator SortBookmark(object nextColor)
        {
            return nextColor as DevExpress.Data.Filtering.FunctionOperator;
        }
    }
}
