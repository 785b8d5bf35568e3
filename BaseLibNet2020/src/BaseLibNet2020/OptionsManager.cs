/*
 * Returns the object as PropertyInfo, or null for other member kinds.
 */
namespace BaseLibNet2020
{
    internal sealed class OptionsManager
    {
        internal static System.Reflection.PropertyInfo SortBookmark(object nextColor)
        {
            return nextColor as System.Reflection.PropertyInfo;
        }
    }
}
