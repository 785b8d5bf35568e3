/*
 * Holds a single static self-typed field with no initializer, so it is null.
 */
namespace BaseLibNet2020
{
    internal sealed class ActionDictionary
    {
        protected internal static readonly ActionDictionary nextColor;
    }
}
