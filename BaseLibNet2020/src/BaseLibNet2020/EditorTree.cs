/*
 * Views an object as RepositoryItemImageComboBox with as; any other repository item, or any other
 * type, yields null.
 */
namespace BaseLibNet2020
{
    internal sealed class EditorTree
    {
        internal static DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox SortBookmark(object nextColor)
        {
            return nextColor as DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox;
        }
    }
}
