/*
 * Sealed type whose one member is a static self-reference that defaults to null.
 */
using System.ComponentModel.Design.Serialization;

namespace BaseLibNet2020
{
    internal sealed class AspectCollection
    {
        protected internal static readonly AspectCollection nextColor;
    }
}
