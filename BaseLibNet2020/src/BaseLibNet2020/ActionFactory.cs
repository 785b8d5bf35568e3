/*
 * Returns the Width of a Size passed by reference, so a 30x20 size gives 30.
 */
using System.Drawing.Design;

namespace BaseLibNet2020
{
    internal sealed class ActionFactory
    {
        internal static int SortBookmark(ref global::System.Drawing.Size size) => size.Width;
        internal static readonly ActionFactory nextColor;
    }
}
