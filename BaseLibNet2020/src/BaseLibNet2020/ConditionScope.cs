/*
 * Returns the runtime type handle of the Angle type, which is resolved through the imported
 * namespaces.
 */
using System;
using DevExpress.XtraNavBar;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using TeltaZo;

namespace BaseLibNet2020
{
	internal sealed class ConditionScope
	{
		internal static RuntimeTypeHandle SortBookmark()
		{
			return typeof(Angle).TypeHandle;
		}
	}
}
