/*
 * Resets the caller's List<String> enumerator variable, passed by reference, to its default value.
 */
using System;
using System.Collections.Generic;

namespace BaseLibNet2020
{
	internal sealed class ClientLoader
	{
		internal static void SortBookmark(ref List<String>.Enumerator nextColor)
		{
			nextColor = default(List<String>.Enumerator);
		}
	}
}
