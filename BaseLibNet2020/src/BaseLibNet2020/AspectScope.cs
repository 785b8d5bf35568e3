/*
 * Returns the runtime type handle of System.String, obtained through typeof.
 */
using System;
using DevExpress.Data.Filtering;

namespace BaseLibNet2020
{
	internal sealed class AspectScope
	{
		internal static RuntimeTypeHandle SortBookmark()
		{
			return typeof(String).TypeHandle;
		}
	}
}
