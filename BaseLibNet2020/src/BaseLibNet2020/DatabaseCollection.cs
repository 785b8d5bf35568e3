/*
 * Casts an object to System.Enum, which accepts any boxed enum value.
 */
using System;

namespace BaseLibNet2020
{
	internal sealed class DatabaseCollection
	{
		internal static Enum SortBookmark(object nextColor)
		{
			return (Enum)nextColor;
		}
	}
}
