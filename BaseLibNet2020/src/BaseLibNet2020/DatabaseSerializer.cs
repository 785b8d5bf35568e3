/*
 * Returns the object as TeltaZo.SpinEdit, or null when it is another type.
 */
using DevExpress.XtraEditors;
using TeltaZo.Controls;

namespace BaseLibNet2020
{
	internal sealed class DatabaseSerializer
	{
		internal static TeltaZo.SpinEdit SortBookmark(object nextColor)
		{
			return nextColor as TeltaZo.SpinEdit;
		}
	}
}
