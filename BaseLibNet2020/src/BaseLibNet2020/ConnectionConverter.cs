/*
 * Casts an object to a DevExpress criteria BinaryOperator. A mismatch throws.
 */
using DevExpress.Data.Filtering;

namespace BaseLibNet2020
{
	internal sealed class ConnectionConverter
	{
		internal static BinaryOperator SortBookmark(object nextColor)
		{
			return (BinaryOperator)nextColor;
		}
	}
}
