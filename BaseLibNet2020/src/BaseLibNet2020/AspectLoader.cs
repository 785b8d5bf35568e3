/*
 * Sealed type whose one member is a static self-reference that defaults to null.
 */
using System.ComponentModel.Design;

namespace BaseLibNet2020
{
    internal sealed class AspectLoader
    {
        protected internal static readonly AspectLoader nextColor;
    }
}
