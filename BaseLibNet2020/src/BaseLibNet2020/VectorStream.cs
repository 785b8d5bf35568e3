/*
 * Returns the runtime type handle of the System.Drawing.Color struct, which Activity can turn back
 * into a Type.
 */
using System;
using System.Drawing;

namespace BaseLibNet2020
{
    internal sealed class VectorStream
    {
        internal static System.RuntimeTypeHandle SortBookmark()
        {
            return typeof(System.Drawing.Color).TypeHandle;
        }
    }
}
