/*
 * Casts an object to BarItemLink; other types throw InvalidCastException, and null stays null.
 */
namespace BaseLibNet2020
{
    internal sealed class DeviceSite
    {
        internal static DevExpress.XtraBars.BarItemLink SortBookmark(object nextColor)
        {
            return (DevExpress.XtraBars.BarItemLink)nextColor;
        }
    }
}
