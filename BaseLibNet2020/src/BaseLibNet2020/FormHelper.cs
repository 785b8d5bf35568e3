/*
 * Casts an object to a DevExpress RibbonPageGroup; other types throw InvalidCastException, while
 * null passes through.
 */
namespace BaseLibNet2020
{
    internal sealed class FormHelper
    {
        internal static DevExpress.XtraBars.Ribbon.RibbonPageGroup SortBookmark(object nextColor)
        {
            return (DevExpress.XtraBars.Ribbon.RibbonPageGroup)nextColor;
        }
    }
}
