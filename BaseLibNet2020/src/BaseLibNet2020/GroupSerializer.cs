/*
 * Returns the runtime type handle of the IComponent interface type, which Activity can resolve
 * back to a Type.
 */
using System;

namespace BaseLibNet2020
{
    internal sealed class GroupSerializer
    {
        internal static System.RuntimeTypeHandle SortBookmark()
        {
            return typeof(System.ComponentModel.IComponent).TypeHandle;
        }
    }
}
