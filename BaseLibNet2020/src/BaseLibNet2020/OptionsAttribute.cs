/*
 * Concatenates four strings in order, treating null parts as empty, so "a", null, "b", "c" gives
 * "abc".
 */
namespace BaseLibNet2020
{
    internal sealed class OptionsAttribute
    {
        internal static string SortBookmark(string nextColor, string currentCategory, string childFont, string messageMap)
        {
            return nextColor + currentCategory + childFont + messageMap;
        }
    }
}
