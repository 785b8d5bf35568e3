/*
 * Returns a string array's length as nuint; a null array throws NullReferenceException.
 */
namespace BaseLibNet2020
{
    internal sealed class TemplateQueue
    {
        internal static nuint SortBookmark(string[] nextColor)
        {
            return (nuint)nextColor.Length;
        }
    }
}
