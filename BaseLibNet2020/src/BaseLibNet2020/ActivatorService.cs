/*
 * Returns the object as an IFieldChanged, or null when it doesn't implement that interface.
 */
using DevExpress.XtraGrid;
using DevExpress.XtraTreeList;
using TeltaZo;

namespace BaseLibNet2020
{
	internal sealed class ActivatorService
	{
		internal static IFieldChanged SortBookmark(object nextColor)
		{
			return nextColor as IFieldChanged;
		}
	}
}
