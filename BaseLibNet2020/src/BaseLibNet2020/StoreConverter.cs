/*
 * Soft-casts to ConstructorInfo; PaneEventArgs does the same conversion but throws on a mismatch.
 */
namespace BaseLibNet2020
{
    internal sealed class StoreConverter
    {
        internal static System.Reflection.ConstructorInfo SortBookmark(object nextColor)
        {
            return nextColor as System.Reflection.ConstructorInfo;
        }
    }
}
