/*
 * Returns the object as a WinForms Control, or null otherwise.
 */
namespace BaseLibNet2020
{
    internal sealed class ProcessList
    {
        internal static System.Windows.Forms.Control SortBookmark(object nextColor)
        {
            return nextColor as System.Windows.Forms.Control;
        }
    }
}
