/*
 * Casts an object to DevExpress SimpleButton; a non-button throws InvalidCastException, while null
 * returns null.
 */
namespace BaseLibNet2020
{
    internal sealed class EmulatorEventArgs
    {
        internal static DevExpress.XtraEditors.SimpleButton SortBookmark(object nextColor)
        {
            return (DevExpress.XtraEditors.SimpleButton)nextColor;
        }
    }
}
