/*
 * Allocates a float array of the given length with every element 0.
 */
namespace BaseLibNet2020
{
    internal sealed class Options
    {
        internal static float[] SortBookmark(int nextColor)
        {
            return new float[nextColor];
        }
    }
}
