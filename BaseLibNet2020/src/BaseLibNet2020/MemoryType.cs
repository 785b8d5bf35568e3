/*
 * Returns the runtime type handle of DateTime, which Activity can turn back into a Type.
 */
using System;
using System.ComponentModel.Design;

namespace BaseLibNet2020
{
    internal sealed class MemoryType
    {
        internal static System.RuntimeTypeHandle SortBookmark()
        {
            return typeof(System.DateTime).TypeHandle;
        }
    }
}
