/*
 * Casts an object to GroupOperator. A null passes through, and any other type throws
 * InvalidCastException.
 */
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using TeltaZo;

namespace BaseLibNet2020
{
	internal sealed class ActivatorResolver
	{
		internal static GroupOperator SortBookmark(object nextColor)
		{
			return (GroupOperator)nextColor;
		}
	}
}
