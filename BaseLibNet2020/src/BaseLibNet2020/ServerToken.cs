/*
 * Returns the object as a Type, or null otherwise.
 */
namespace BaseLibNet2020
{
    internal sealed class ServerToken
    {
        internal static System.Type SortBookmark(object nextColor)
        {
            return nextColor as System.Type;
        }
    }
}
