/*
 * Exposes one readonly static slot of this type, which starts as null.
 */
namespace BaseLibNet2020
{
    internal sealed class ActionToken
    {
        protected internal static readonly ActionToken nextColor;
    }
}
