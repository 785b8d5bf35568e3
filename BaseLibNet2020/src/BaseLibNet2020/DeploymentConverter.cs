/*
 * Unboxes an object to Double. Boxed floats or ints throw instead of being converted.
 */
using System;

namespace BaseLibNet2020
{
	internal sealed class DeploymentConverter
	{
		internal static Double SortBookmark(object nextColor)
		{
			return (double)nextColor;
		}
	}
}
