/*
 * Returns the runtime type handle of non-generic IEnumerable, which Activity can turn back into a
 * Type.
 */
using System;
using System.Collections;

namespace BaseLibNet2020
{
    internal sealed class IconConverter
    {
        internal static System.RuntimeTypeHandle SortBookmark()
        {
            return typeof(System.Collections.IEnumerable).TypeHandle;
        }
    }
}
