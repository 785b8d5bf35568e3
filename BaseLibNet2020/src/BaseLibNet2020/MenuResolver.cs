/*
 * Allocates an int array of the given length with every element zero.
 */
namespace BaseLibNet2020
{
    internal sealed class MenuResolver
    {
        internal static int[] SortBookmark(int nextColor)
        {
            return new int[nextColor];
        }
    }
}
