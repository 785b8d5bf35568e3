/*
 * Sealed type with one static readonly field of its own type, which starts as null.
 */
namespace BaseLibNet2020
{
    internal sealed class ActivatorStack
    {
        protected internal static readonly ActivatorStack nextColor;
    }
}
