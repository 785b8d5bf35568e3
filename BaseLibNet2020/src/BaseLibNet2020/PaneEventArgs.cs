/*
 * Casts to ConstructorInfo; a MethodInfo or other member throws InvalidCastException, while null
 * passes through.
 */
using System.Windows.Forms;

namespace BaseLibNet2020
{
    internal sealed class PaneEventArgs
    {
        internal static System.Reflection.ConstructorInfo SortBookmark(object nextColor)
        {
            return (System.Reflection.ConstructorInfo)nextColor;
        }
    }
}
