/*
 * Uses as to view an object as OperandValue; any other type yields null.
 */
namespace BaseLibNet2020
{
    internal sealed class DirectoryTable
    {
        internal static DevExpress.Data.Filtering.OperandValue SortBookmark(object nextColor)
        {
            return nextColor as DevExpress.Data.Filtering.OperandValue;
        }
    }
}
