/*
 * Allocates a char array of the given length, filled with null characters.
 */
namespace BaseLibNet2020
{
    internal sealed class XmlFileEventArgs
    {
        internal static char[] SortBookmark(int nextColor)
        {
            return new char[nextColor];
        }
    }
}
