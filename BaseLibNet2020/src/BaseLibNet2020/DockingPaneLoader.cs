/*
 * Returns the object as TeltaZo.Forms.IFormBase, or null if it does not implement it.
 */
namespace BaseLibNet2020
{
    internal sealed class DockingPaneLoader
    {
        internal static TeltaZo.Forms.IFormBase SortBookmark(object nextColor)
        {
            return nextColor as TeltaZo.Forms.IFormBase;
        }
    }
}
