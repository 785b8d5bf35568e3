/*
 * Unboxes an object to Single. Only a boxed float works, and a boxed double throws.
 */
using System;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraNavBar;

namespace BaseLibNet2020
{
	internal sealed class ContextContext
	{
		internal static Single SortBookmark(object nextColor)
		{
			return (float)nextColor;
		}
	}
}
