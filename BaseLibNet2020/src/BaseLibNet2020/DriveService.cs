/*
 * Soft-casts to DevExpress RepositoryItem with as, so subclasses such as RepositoryItemTextEdit
 * also match; other types yield null.
 */
namespace BaseLibNet2020
{
    internal sealed class DriveService
    {
        internal static DevExpress.XtraEditors.Repository.RepositoryItem SortBookmark(object nextColor)
        {
            return nextColor as DevExpress.XtraEditors.Repository.RepositoryItem;
        }
    }
}
