/*
 * Returns the object as a DevExpress BaseEdit, or null otherwise.
 */
using DevExpress.XtraEditors;

namespace BaseLibNet2020
{
	internal sealed class ConditionInfo
	{
		internal static BaseEdit SortBookmark(object nextColor)
		{
			return nextColor as BaseEdit;
		}
	}
}
