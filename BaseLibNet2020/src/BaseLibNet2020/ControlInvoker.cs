/*
 * Unboxes an object to the FormWindowState enum. A null throws NullReferenceException.
 */
using System.Windows.Forms;

namespace BaseLibNet2020
{
	internal sealed class ControlInvoker
	{
		internal static FormWindowState SortBookmark(object nextColor)
		{
			return (FormWindowState)nextColor;
		}
	}
}
