/*
 * Allocates a CSharpArgumentInfo array of the given length; zero gives an empty array, and a
 * negative length throws OverflowException.
 */
namespace BaseLibNet2020
{
    internal sealed class DeviceScope
    {
        internal static Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo[] SortBookmark(int nextColor)
        {
            return new Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo[nextColor];
        }
    }
}
