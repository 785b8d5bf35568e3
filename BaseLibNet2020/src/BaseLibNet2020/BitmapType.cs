/*
 * Returns the runtime type handle of the Windows Forms FormWindowState enum.
 */
using System;
using System.Windows.Forms;

namespace BaseLibNet2020
{
	internal sealed class BitmapType
	{
		internal static RuntimeTypeHandle SortBookmark()
		{
			return typeof(FormWindowState).TypeHandle;
		}
	}
}
