/*
 * Returns the runtime type handle of short, the 16-bit signed integer type.
 */
using System;
using System.ComponentModel.Design;

namespace BaseLibNet2020
{
    internal sealed class TemplateSettings
    {
        internal static System.RuntimeTypeHandle SortBookmark()
        {
            return typeof(short).TypeHandle;
        }
    }
}
