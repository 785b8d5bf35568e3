/*
 * Soft-casts to MethodBase, which covers both MethodInfo and ConstructorInfo; anything else,
 * including a FieldInfo, yields null.
 */
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Reflection;

namespace BaseLibNet2020
{
    internal sealed class OutlineSerializer
    {
        internal static System.Reflection.MethodBase SortBookmark(object nextColor)
        {
            return nextColor as System.Reflection.MethodBase;
        }
    }
}
