/*
 * Returns an ImageCodecInfo array's length as nuint; a null array throws NullReferenceException.
 */
namespace BaseLibNet2020
{
    internal sealed class PathInfo
    {
        internal static nuint SortBookmark(System.Drawing.Imaging.ImageCodecInfo[] nextColor)
        {
            return (nuint)nextColor.Length;
        }
    }
}
