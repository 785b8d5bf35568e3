/*
 * Allocates a Type array of the given length, with all entries null.
 */
using System;

namespace BaseLibNet2020
{
    internal sealed class FileType
    {
        internal static Type[] SortBookmark(int nextColor)
        {
            return new Type[nextColor];
        }
    }
}
