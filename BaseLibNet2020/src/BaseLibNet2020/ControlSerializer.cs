/*
 * Returns the object as a DevExpress GridViewInfo, which holds the grid view's layout information,
 * or null when it is another type.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using TeltaZo;

namespace BaseLibNet2020
{
	internal sealed class ControlSerializer
	{
		internal static GridViewInfo SortBookmark(object nextColor)
		{
			return nextColor as GridViewInfo;
		}
	}
}
