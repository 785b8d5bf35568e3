/*
 * Returns the length of a PropertyInfo array as a UIntPtr. A null array throws.
 */
using System;
using System.Reflection;

namespace BaseLibNet2020
{
	internal sealed class BuilderLayout
	{
		internal static UIntPtr SortBookmark(PropertyInfo[] nextColor)
		{
			return new UIntPtr((uint)nextColor.Length);
		}
	}
}
