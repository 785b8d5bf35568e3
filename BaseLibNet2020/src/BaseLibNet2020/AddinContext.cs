/*
 * Declares only a static readonly field of its own type, which starts as null.
 */
namespace BaseLibNet2020
{
    internal sealed class AddinContext
    {
        protected internal static readonly AddinContext nextColor;
    }
}
