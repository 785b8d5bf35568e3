/*
 * Casts an object to DevExpress BaseEdit; non-editors throw InvalidCastException.
 */
namespace BaseLibNet2020
{
    internal sealed class StreamEventArgs
    {
        internal static DevExpress.XtraEditors.BaseEdit SortBookmark(object nextColor)
        {
            return (DevExpress.XtraEditors.BaseEdit)nextColor;
        }
    }
}
