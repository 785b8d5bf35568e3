/*
 * Soft-casts to RepositoryItemSpinEdit; other repository items, such as a plain
 * RepositoryItemTextEdit, yield null.
 */
namespace BaseLibNet2020
{
    internal sealed class ReferenceList
    {
        internal static DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit SortBookmark(object nextColor)
        {
            return nextColor as DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit;
        }
    }
}
