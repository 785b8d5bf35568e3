/*
 * Returns the runtime type handle of Single, the 32-bit floating-point type.
 */
using System;

namespace BaseLibNet2020
{
	internal sealed class ContextScope
	{
		internal static RuntimeTypeHandle SortBookmark()
		{
			return typeof(Single).TypeHandle;
		}
	}
}
