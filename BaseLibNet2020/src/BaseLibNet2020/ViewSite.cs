/*
 * Soft-casts to RepositoryItemTextEdit; derived items such as RepositoryItemSpinEdit also match,
 * and others yield null.
 */
namespace BaseLibNet2020
{
    internal sealed class ViewSite
    {
        internal static DevExpress.XtraEditors.Repository.RepositoryItemTextEdit SortBookmark(object nextColor)
        {
            return nextColor as DevExpress.XtraEditors.Repository.RepositoryItemTextEdit;
        }
    }
}
