/*
 * Clears a nullable Point passed by ref, so HasValue becomes false.
 */
using System.Drawing;

namespace BaseLibNet2020
{
    internal sealed class ViewSettings
    {
        internal static void SortBookmark(ref Point? nextColor)
        {
            nextColor = default(Point?);
        }
    }
}
