/*
 * Returns the object as FieldInfo, or null for properties and other members.
 */
namespace BaseLibNet2020
{
    internal sealed class TreeNodeProvider
    {
        internal static System.Reflection.FieldInfo SortBookmark(object nextColor)
        {
            return nextColor as System.Reflection.FieldInfo;
        }
    }
}
