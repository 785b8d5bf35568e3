/*
 * Unboxes a Color; null or non-Color objects throw an exception.
 */
namespace BaseLibNet2020
{
    internal sealed class LineResolver
    {
        internal static System.Drawing.Color SortBookmark(object nextColor)
        {
            return (System.Drawing.Color)nextColor;
        }
    }
}
