/*
 * Returns a ParameterInfo array's length as nuint, so three parameters give 3.
 */
namespace BaseLibNet2020
{
    internal sealed class PluginStream
    {
        internal static nuint SortBookmark(System.Reflection.ParameterInfo[] nextColor)
        {
            return (nuint)nextColor.Length;
        }
    }
}
