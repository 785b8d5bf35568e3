/*
 * Allocates an array of TreeListColumn references of the given length, with every slot starting as
 * null.
 */
namespace BaseLibNet2020
{
    internal sealed class ResourceToken
    {
        internal static DevExpress.XtraTreeList.Columns.TreeListColumn[] SortBookmark(int nextColor)
        {
            return new DevExpress.XtraTreeList.Columns.TreeListColumn[nextColor];
        }
    }
}
