/*
 * Returns the object as TeltaZo.Controls.TextEdit, or null. The full name avoids ambiguity with
 * the imported DevExpress TextEdit.
 */
using DevExpress.Data.Filtering;
using DevExpress.XtraEditors;
using TeltaZo.Controls;

namespace BaseLibNet2020
{
	internal sealed class ConnectionToken
	{
		internal static TeltaZo.Controls.TextEdit SortBookmark(object nextColor)
		{
			return nextColor as TeltaZo.Controls.TextEdit;
		}
	}
}
