/*
 * Casts an object to IVisible and throws InvalidCastException if the object doesn't implement it.
 */
using DevExpress.XtraGrid;
using TeltaZo;

namespace BaseLibNet2020
{
	internal sealed class AssemblyLoader
	{
		internal static IVisible SortBookmark(object nextColor)
		{
			return (IVisible)nextColor;
		}
	}
}
