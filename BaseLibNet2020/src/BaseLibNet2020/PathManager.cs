/*
 * Casts an object to a DevExpress TreeListNode; other types throw InvalidCastException.
 */
namespace BaseLibNet2020
{
    internal sealed class PathManager
    {
        internal static DevExpress.XtraTreeList.Nodes.TreeListNode SortBookmark(object nextColor)
        {
            return (DevExpress.XtraTreeList.Nodes.TreeListNode)nextColor;
        }
    }
}
