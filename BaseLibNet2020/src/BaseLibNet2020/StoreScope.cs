/*
 * Returns a boxed enum as System.Enum, or null for anything else.
 */
namespace BaseLibNet2020
{
    internal sealed class StoreScope
    {
        internal static System.Enum SortBookmark(object nextColor)
        {
            return nextColor as System.Enum;
        }
    }
}
