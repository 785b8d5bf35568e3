/*
 * Casts an object to string; null passes through, and non-strings throw.
 */
namespace BaseLibNet2020
{
    internal sealed class OptionsQueue
    {
        internal static string SortBookmark(object nextColor)
        {
            return (string)nextColor;
        }
    }
}
