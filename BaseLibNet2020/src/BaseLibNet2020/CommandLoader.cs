/*
 * Casts an object to a DevExpress criteria OperandValue. A null passes through, and other types
 * throw.
 */
using DevExpress.Data.Filtering;
using DevExpress.XtraGrid.Columns;
using TeltaZo;

namespace BaseLibNet2020
{
	internal sealed class CommandLoader
	{
		internal static OperandValue SortBookmark(object nextColor)
		{
			return (OperandValue)nextColor;
		}
	}
}
