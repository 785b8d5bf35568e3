/*
 * Exposes one readonly static slot of this type, which starts as null.
 */
namespace BaseLibNet2020
{
    internal sealed class AddinScope
    {
        protected internal static readonly AddinScope nextColor;
    }
}
