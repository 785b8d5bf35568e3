/*
 * Holds a single static self-typed field with no initializer, so it is null.
 */
namespace BaseLibNet2020
{
    internal sealed class AddinInfo
    {
        internal static readonly AddinInfo nextColor;
    }
}
