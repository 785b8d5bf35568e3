/*
 * Hard-casts to Control; ProcessList does the same conversion but returns null instead of
 * throwing.
 */
namespace BaseLibNet2020
{
    internal sealed class MemorySettings
    {
        internal static System.Windows.Forms.Control SortBookmark(object nextColor)
        {
            return (System.Windows.Forms.Control)nextColor;
        }
    }
}
