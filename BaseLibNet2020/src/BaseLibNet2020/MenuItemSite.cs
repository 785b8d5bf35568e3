/*
 * Returns the object as TeltaZo.IRDataField, or null; StreamOptions does the same conversion but
 * throws.
 */
using System.Windows.Forms;

namespace BaseLibNet2020
{
    internal sealed class MenuItemSite
    {
        internal static TeltaZo.IRDataField SortBookmark(object nextColor)
        {
            return nextColor as TeltaZo.IRDataField;
        }
    }
}
