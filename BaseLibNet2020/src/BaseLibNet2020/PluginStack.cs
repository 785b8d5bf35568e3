/*
 * Returns the object as a WinForms Form, or null for other controls.
 */
namespace BaseLibNet2020
{
    internal sealed class PluginStack
    {
        internal static System.Windows.Forms.Form SortBookmark(object nextColor)
        {
            return nextColor as System.Windows.Forms.Form;
        }
    }
}
