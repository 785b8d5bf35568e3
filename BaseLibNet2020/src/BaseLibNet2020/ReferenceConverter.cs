/*
 * Returns a byte array's length as nuint; a null array throws NullReferenceException.
 */
namespace BaseLibNet2020
{
    internal sealed class ReferenceConverter
    {
        internal static nuint SortBookmark(byte[] nextColor)
        {
            return (nuint)nextColor.Length;
        }
    }
}
