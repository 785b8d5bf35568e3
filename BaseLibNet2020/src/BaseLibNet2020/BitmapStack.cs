/*
 * Returns the object as TeltaZo's TextEdit, or null on a type mismatch.
 */
using DevExpress.XtraEditors;
using TeltaZo;

namespace BaseLibNet2020
{
	internal sealed class BitmapStack
	{
		internal static TeltaZo.TextEdit SortBookmark(object nextColor)
		{
			return nextColor as TeltaZo.TextEdit;
		}
	}
}
