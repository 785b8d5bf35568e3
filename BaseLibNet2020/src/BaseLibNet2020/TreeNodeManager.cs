/*
 * Soft-casts to List<Rectangle>; other collections, even arrays of Rectangle, yield null because
 * as needs a matching type.
 */
using System.Collections.Generic;

namespace BaseLibNet2020
{
    internal sealed class TreeNodeManager
    {
        internal static System.Collections.Generic.List<System.Drawing.Rectangle> SortBookmark(object nextColor)
        {
            return nextColor as System.Collections.Generic.List<System.Drawing.Rectangle>;
        }
    }
}
