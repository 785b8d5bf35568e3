/*
 * Casts an object to a DevExpress XtraTabPage; other types throw InvalidCastException.
 */
namespace BaseLibNet2020
{
    internal sealed class SelectionStack
    {
        internal static DevExpress.XtraTab.XtraTabPage SortBookmark(object nextColor)
        {
            return (DevExpress.XtraTab.XtraTabPage)nextColor;
        }
    }
}
