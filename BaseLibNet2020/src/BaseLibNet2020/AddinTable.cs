/*
 * Sealed type whose one member is a static self-reference that defaults to null.
 */
using System.Drawing.Design;

namespace BaseLibNet2020
{
    internal sealed class AddinTable
    {
        internal static readonly AddinTable nextColor;
    }
}
