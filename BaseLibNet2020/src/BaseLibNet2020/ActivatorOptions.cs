/*
 * Returns the object as a string, or null if it isn't one.
 */
using DevExpress.Utils;

namespace BaseLibNet2020
{
	internal sealed class ActivatorOptions
	{
		internal static string SortBookmark(object nextColor)
		{
			return nextColor as string;
		}
	}
}
