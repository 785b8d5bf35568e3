/*
 * Returns the runtime type handle of the OpCodes class, whose static fields list the IL opcodes.
 */
using System;
using System.Reflection.Emit;

namespace BaseLibNet2020
{
    internal sealed class VectorEventArgs
    {
        internal static System.RuntimeTypeHandle SortBookmark()
        {
            return typeof(System.Reflection.Emit.OpCodes).TypeHandle;
        }
    }
}
