/*
 * Views an object as a DevExpress ImageComboBoxEdit, returning null for any other editor.
 */
namespace BaseLibNet2020
{
    internal sealed class SymbolContext
    {
        internal static DevExpress.XtraEditors.ImageComboBoxEdit SortBookmark(object nextColor)
        {
            return nextColor as DevExpress.XtraEditors.ImageComboBoxEdit;
        }
    }
}
