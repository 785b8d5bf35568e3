/*
 * Soft-casts to List<StringBlock>; a list of another element type or another collection type
 * yields null, because generic lists are not covariant.
 */
using System.Collections.Generic;

namespace BaseLibNet2020
{
    internal sealed class PageOptions
    {
        internal static System.Collections.Generic.List<DevExpress.Utils.Text.Internal.StringBlock> SortBookmark(object nextColor)
        {
            return nextColor as System.Collections.Generic.List<DevExpress.Utils.Text.Internal.StringBlock>;
        }
    }
}
