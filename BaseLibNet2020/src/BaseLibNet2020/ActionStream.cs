/*
 * Unboxes an object to decimal. The boxed value must be exactly a decimal, so a boxed int or a
 * null throws instead of being converted.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraLayout;
using DevExpress.XtraVerticalGrid;

namespace BaseLibNet2020
{
	internal sealed class ActionStream
	{
		internal static decimal SortBookmark(object nextColor)
		{
			return (decimal)nextColor;
		}
	}
}
