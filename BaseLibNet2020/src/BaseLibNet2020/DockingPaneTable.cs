/*
 * Casts an object to TeltaZo.TreeLink, throwing on incompatible types.
 */
namespace BaseLibNet2020
{
    internal sealed class DockingPaneTable
    {
        internal static TeltaZo.TreeLink SortBookmark(object nextColor)
        {
            return (TeltaZo.TreeLink)nextColor;
        }
    }
}
