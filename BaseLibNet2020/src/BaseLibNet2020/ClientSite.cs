/*
 * Returns the runtime type handle of the GeoUti type, obtained through typeof.
 */
using System;
using DevExpress.XtraEditors;
using TeltaZo;

namespace BaseLibNet2020
{
	internal sealed class ClientSite
	{
		internal static RuntimeTypeHandle SortBookmark()
		{
			return typeof(GeoUti).TypeHandle;
		}
	}
}
