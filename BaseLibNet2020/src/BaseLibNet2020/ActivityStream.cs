/*
 * Returns the runtime type handle of BaseSpinEditViewInfo, the DevExpress spin-edit view-info
 * type, obtained through typeof.
 */
using System;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.ViewInfo;

namespace BaseLibNet2020
{
	internal sealed class ActivityStream
	{
		internal static RuntimeTypeHandle SortBookmark()
		{
			return typeof(BaseSpinEditViewInfo).TypeHandle;
		}
	}
}
