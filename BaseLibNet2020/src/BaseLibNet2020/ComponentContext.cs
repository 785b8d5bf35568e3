/*
 * Unboxes an object to DateTime. A null or a value of any other type throws.
 */
using System;
using DevExpress.Data.Filtering;
using DevExpress.XtraNavBar;

namespace BaseLibNet2020
{
	internal sealed class ComponentContext
	{
		internal static DateTime SortBookmark(object nextColor)
		{
			return (DateTime)nextColor;
		}
	}
}
