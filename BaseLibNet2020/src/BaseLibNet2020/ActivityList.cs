/*
 * Stores a double into a nullable double passed by ref, so HasValue becomes true.
 */
namespace BaseLibNet2020
{
    internal sealed class ActivityList
    {
        internal static void SortBookmark(ref double? target, double value) => target = value;
        internal static readonly ActivityList nextColor;
    }
}
