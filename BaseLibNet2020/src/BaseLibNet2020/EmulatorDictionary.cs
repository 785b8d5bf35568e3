/*
 * Unboxes an object to bool; null throws NullReferenceException and other types throw
 * InvalidCastException.
 */
namespace BaseLibNet2020
{
    internal sealed class EmulatorDictionary
    {
        internal static bool SortBookmark(object nextColor)
        {
            return (bool)nextColor;
        }
    }
}
