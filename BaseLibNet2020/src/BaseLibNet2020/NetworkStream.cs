/*
 * Casts to MethodBase and throws on a mismatch; OutlineSerializer does the same conversion with as
 * and returns null instead.
 */
using System.Reflection;

namespace BaseLibNet2020
{
    internal sealed class NetworkStream
    {
        internal static System.Reflection.MethodBase SortBookmark(object nextColor)
        {
            return (System.Reflection.MethodBase)nextColor;
        }
    }
}
