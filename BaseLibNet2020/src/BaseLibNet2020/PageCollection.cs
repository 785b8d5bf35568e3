/*
 * Concatenates the string forms of two objects, with nulls adding nothing, so 1 and null give "1".
 */
namespace BaseLibNet2020
{
    internal sealed class PageCollection
    {
        internal static string SortBookmark(object nextColor, object currentCategory)
        {
            return string.Concat(nextColor, currentCategory);
        }
    }
}
