/*
 * Returns the runtime type handle of MulticastDelegate, the base class of delegate types.
 */
using System;

namespace BaseLibNet2020
{
	internal sealed class AspectService
	{
		internal static RuntimeTypeHandle SortBookmark()
		{
			return typeof(MulticastDelegate).TypeHandle;
		}
	}
}
