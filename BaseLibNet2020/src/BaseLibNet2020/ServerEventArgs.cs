/*
 * Soft-casts to UnaryOperator; MethodOptions does the same conversion but throws on a mismatch.
 */
namespace BaseLibNet2020
{
    internal sealed class ServerEventArgs
    {
        internal static DevExpress.Data.Filtering.UnaryOperator SortBookmark(object nextColor)
        {
            return nextColor as DevExpress.Data.Filtering.UnaryOperator;
        }
    }
}
