/*
 * Resets the caller's nullable int variable, passed by reference, to null, its default value.
 */
using System;
using System.Runtime.CompilerServices;

namespace BaseLibNet2020
{
	internal sealed class AssistantLoader
	{
		internal static void SortBookmark(ref Nullable<Int32> nextColor)
		{
			nextColor = default(Nullable<Int32>);
		}
	}
}
