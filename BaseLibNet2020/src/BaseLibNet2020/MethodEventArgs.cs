/*
 * Resets a by-ref List enumerator over string, object, string tuples to its default value, with
 * every field zeroed or null.
 */
using System.Collections.Generic;

namespace BaseLibNet2020
{
    internal sealed class MethodEventArgs
    {
        internal static void SortBookmark(ref List<(string, object, string)>.Enumerator nextColor)
        {
            nextColor = default(List<(string, object, string)>.Enumerator);
        }
    }
}
