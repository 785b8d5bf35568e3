/*
 * Resets the caller's nullable DateTime variable, passed by reference, to null, its default value.
 */
using System;
using System.Runtime.CompilerServices;

namespace BaseLibNet2020
{
	internal sealed class DeploymentLayout
	{
		internal static void SortBookmark(ref Nullable<DateTime> nextColor)
		{
			nextColor = default(Nullable<DateTime>);
		}
	}
}
