/*
 * Casts an object to a DevExpress GridColumn. A null passes through, and other types throw
 * InvalidCastException.
 */
using DevExpress.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;

namespace BaseLibNet2020
{
	internal sealed class DeviceDesigner
	{
		internal static GridColumn SortBookmark(object nextColor)
		{
			return (GridColumn)nextColor;
		}
	}
}
