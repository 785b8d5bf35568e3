/*
 * Exposes one readonly static slot of this type, which starts as null.
 */
namespace BaseLibNet2020
{
    internal sealed class AddinList
    {
        protected internal static readonly AddinList nextColor;
    }
}
