/*
 * Allocates a byte array of the requested length with every element zero.
 */
namespace BaseLibNet2020
{
    internal sealed class MethodStream
    {
        internal static byte[] SortBookmark(int nextColor)
        {
            return new byte[nextColor];
        }
    }
}
