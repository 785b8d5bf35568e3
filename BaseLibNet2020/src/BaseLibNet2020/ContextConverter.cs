/*
 * Returns the length of a FieldInfo array as a UIntPtr. A null array throws.
 */
using System;
using System.Reflection;

namespace BaseLibNet2020
{
	internal sealed class ContextConverter
	{
		internal static UIntPtr SortBookmark(FieldInfo[] nextColor)
		{
			return new UIntPtr((uint)nextColor.Length);
		}
	}
}
