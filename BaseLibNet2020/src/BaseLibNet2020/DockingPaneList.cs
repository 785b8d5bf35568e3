/*
 * Returns the runtime type handle of double, which Activity can resolve back to a Type.
 */
using System;

namespace BaseLibNet2020
{
    internal sealed class DockingPaneList
    {
        internal static System.RuntimeTypeHandle SortBookmark()
        {
            return typeof(double).TypeHandle;
        }
    }
}
