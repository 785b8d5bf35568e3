/*
 * Casts to OperandProperty and throws InvalidCastException otherwise; ImageStream does the same
 * conversion but returns null instead.
 */
namespace BaseLibNet2020
{
    internal sealed class StreamCollection
    {
        internal static DevExpress.Data.Filtering.OperandProperty SortBookmark(object nextColor)
        {
            return (DevExpress.Data.Filtering.OperandProperty)nextColor;
        }
    }
}
