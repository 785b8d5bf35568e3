/*
 * Resets a Point passed by ref to its default, making X and Y zero.
 */
using System.Drawing;
using System.Drawing.Design;

namespace BaseLibNet2020
{
    internal sealed class VectorType
    {
        internal static void SortBookmark(ref Point nextColor)
        {
            nextColor = default(Point);
        }
    }
}
