/*
 * Sealed type whose one member is a static self-reference that defaults to null.
 */
using System.Runtime.Remoting.Channels;

namespace BaseLibNet2020
{
    internal sealed class ActivatorCollection
    {
        protected internal static readonly ActivatorCollection nextColor;
    }
}
