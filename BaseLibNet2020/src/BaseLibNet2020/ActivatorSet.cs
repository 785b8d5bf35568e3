/*
 * Each call allocates a new SolidBrush of the given color, which the caller should dispose.
 */
namespace BaseLibNet2020
{
    internal sealed class ActivatorSet
    {
        internal static global::System.Drawing.Brush SortBookmark(global::System.Drawing.Color color) => new global::System.Drawing.SolidBrush(color);
        internal static readonly ActivatorSet nextColor;
    }
}
