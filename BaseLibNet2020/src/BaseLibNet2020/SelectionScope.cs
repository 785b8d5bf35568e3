/*
 * Returns the object as MemberInfo; Type, MethodInfo and PropertyInfo objects all qualify.
 */
namespace BaseLibNet2020
{
    internal sealed class SelectionScope
    {
        internal static System.Reflection.MemberInfo SortBookmark(object nextColor)
        {
            return nextColor as System.Reflection.MemberInfo;
        }
    }
}
