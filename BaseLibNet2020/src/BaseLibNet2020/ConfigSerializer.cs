/*
 * Casts an object to a Windows Forms TextBox and throws on a mismatch.
 */
using System.Windows.Forms;

namespace BaseLibNet2020
{
	internal sealed class ConfigSerializer
	{
		internal static TextBox SortBookmark(object nextColor)
		{
			return (TextBox)nextColor;
		}
	}
}
