/*
 * Resets the caller's enumerator over a list of string-object tuples, passed by reference, to its
 * default value.
 */
using System;
using System.Collections.Generic;

namespace BaseLibNet2020
{
	internal sealed class AddinDictionary
	{
		internal static void SortBookmark(ref List<ValueTuple<String, Object>>.Enumerator nextColor)
		{
			nextColor = default(List<ValueTuple<String, Object>>.Enumerator);
		}
	}
}
