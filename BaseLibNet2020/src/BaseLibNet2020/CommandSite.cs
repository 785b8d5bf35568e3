/*
 * Returns the runtime type handle of Int64, the 64-bit signed integer type.
 */
using System;
using DevExpress.XtraEditors;

namespace BaseLibNet2020
{
	internal sealed class CommandSite
	{
		internal static RuntimeTypeHandle SortBookmark()
		{
			return typeof(Int64).TypeHandle;
		}
	}
}
