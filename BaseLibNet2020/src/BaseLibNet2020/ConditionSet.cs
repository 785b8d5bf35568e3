/*
 * Returns the runtime type handle of System.Object, the root type.
 */
using System;

namespace BaseLibNet2020
{
	internal sealed class ConditionSet
	{
		internal static RuntimeTypeHandle SortBookmark()
		{
			return typeof(Object).TypeHandle;
		}
	}
}
