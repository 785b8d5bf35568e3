/*
 * Casts to UnaryOperator, so other criteria throw InvalidCastException; ServerEventArgs does the
 * same conversion with as and returns null instead.
 */
namespace BaseLibNet2020
{
    internal sealed class MethodOptions
    {
        internal static DevExpress.Data.Filtering.UnaryOperator SortBookmark(object nextColor)
        {
            return (DevExpress.Data.Filtering.UnaryOperator)nextColor;
        }
    }
}
