/*
 * Returns the object as a WinForms TextBox, or null for other controls.
 */
namespace BaseLibNet2020
{
    internal sealed class WindowService
    {
        internal static System.Windows.Forms.TextBox SortBookmark(object nextColor)
        {
            return nextColor as System.Windows.Forms.TextBox;
        }
    }
}
