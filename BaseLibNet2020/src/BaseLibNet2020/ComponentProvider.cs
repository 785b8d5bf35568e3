/*
 * Casts an object to a System.Drawing Bitmap. A null passes through, and other types throw.
 */
using System.Drawing;
using DevExpress.Data.Filtering;
using TeltaZo;

namespace BaseLibNet2020
{
	internal sealed class ComponentProvider
	{
		internal static Bitmap SortBookmark(object nextColor)
		{
			return (Bitmap)nextColor;
		}
	}
}
