/*
 * Compares two strings by value with ==, so two null strings count as equal.
 */
namespace BaseLibNet2020
{
    internal sealed class ActivatorDictionary
    {
        internal static bool SortBookmark(string a, string b) => a == b;
        protected internal static readonly ActivatorDictionary nextColor;
    }
}
