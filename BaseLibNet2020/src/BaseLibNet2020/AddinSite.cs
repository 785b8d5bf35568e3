/*
 * Generic wrapper that appends an item to a List<T>; duplicates and null references are added as
 * well.
 */
using System.ComponentModel.Design;

namespace BaseLibNet2020
{
    internal sealed class AddinSite
    {
        internal static void SortBookmark<T>(global::System.Collections.Generic.List<T> list, T item) => list.Add(item);
        protected internal static readonly AddinSite nextColor;
    }
}
