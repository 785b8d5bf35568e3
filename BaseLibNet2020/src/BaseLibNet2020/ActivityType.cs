/*
 * Resets the caller's TaskAwaiter variable, passed by reference, to its default value.
 */
using System.Runtime.CompilerServices;

namespace BaseLibNet2020
{
	internal sealed class ActivityType
	{
		internal static void SortBookmark(ref TaskAwaiter nextColor)
		{
			nextColor = default(TaskAwaiter);
		}
	}
}
