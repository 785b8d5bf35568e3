/*
 * Casts to MethodInfo; a ConstructorInfo or other member throws InvalidCastException.
 */
namespace BaseLibNet2020
{
    internal sealed class StoreStack
    {
        internal static System.Reflection.MethodInfo SortBookmark(object nextColor)
        {
            return (System.Reflection.MethodInfo)nextColor;
        }
    }
}
