/*
 * Returns the runtime type handle of DevExpress.Forms.Message, which Type.GetTypeFromHandle in
 * Activity can resolve.
 */
using System;
using System.Reflection.Emit;

namespace BaseLibNet2020
{
    internal sealed class MethodDictionary
    {
        internal static System.RuntimeTypeHandle SortBookmark()
        {
            return typeof(DevExpress.Forms.Message).TypeHandle;
        }
    }
}
