/*
 * Unboxes an object to Int32. A boxed long, a boxed short or a null throws.
 */
using System;
using DevExpress.XtraEditors;

namespace BaseLibNet2020
{
	internal sealed class DatabaseHelper
	{
		internal static Int32 SortBookmark(Object nextColor)
		{
			return (int)nextColor;
		}
	}
}
