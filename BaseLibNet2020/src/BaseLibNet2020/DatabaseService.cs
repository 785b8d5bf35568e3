/*
 * Casts an object to a ListChangedEventHandler delegate and throws on any other type.
 */
using System.ComponentModel;

namespace BaseLibNet2020
{
	internal sealed class DatabaseService
	{
		internal static ListChangedEventHandler SortBookmark(object nextColor)
		{
			return (ListChangedEventHandler)nextColor;
		}
	}
}
