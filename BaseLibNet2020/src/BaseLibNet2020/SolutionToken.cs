/*
 * Views an object as a DevExpress GridView, returning null for other view types.
 */
namespace BaseLibNet2020
{
    internal sealed class SolutionToken
    {
        internal static DevExpress.XtraGrid.Views.Grid.GridView SortBookmark(object nextColor)
        {
            return nextColor as DevExpress.XtraGrid.Views.Grid.GridView;
        }
    }
}
