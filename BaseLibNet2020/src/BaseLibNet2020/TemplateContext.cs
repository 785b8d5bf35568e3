/*
 * Returns the runtime type handle of int, which Activity resolves back to typeof(int).
 */
using System;

namespace BaseLibNet2020
{
    internal sealed class TemplateContext
    {
        internal static System.RuntimeTypeHandle SortBookmark()
        {
            return typeof(int).TypeHandle;
        }
    }
}
