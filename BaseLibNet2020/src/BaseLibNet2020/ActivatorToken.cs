/*
 * Sealed type whose one member is a static self-reference that defaults to null.
 */
namespace BaseLibNet2020
{
    internal sealed class ActivatorToken
    {
        internal static readonly ActivatorToken nextColor;
    }
}
