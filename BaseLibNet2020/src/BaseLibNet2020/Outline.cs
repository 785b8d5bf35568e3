/*
 * Returns the object as a Stream, or null if it is not one.
 */
using System.IO;

namespace BaseLibNet2020
{
    internal sealed class Outline
    {
        internal static System.IO.Stream SortBookmark(object nextColor)
        {
            return nextColor as System.IO.Stream;
        }
    }
}
