/*
 * Allocates an object array of the given length. A negative length throws OverflowException.
 */
using System;

namespace BaseLibNet2020
{
	internal sealed class DatabaseDesigner
	{
		internal static Object[] SortBookmark(Int32 nextColor)
		{
			return new object[nextColor];
		}
	}
}
