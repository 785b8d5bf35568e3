/*
 * Sealed type with one static readonly field of its own type, which starts as null.
 */
namespace BaseLibNet2020
{
    internal sealed class AspectQueue
    {
        protected internal static readonly AspectQueue nextColor;
    }
}
