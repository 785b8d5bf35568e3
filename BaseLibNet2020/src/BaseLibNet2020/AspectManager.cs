/*
 * Holds a mutable static XtraTabControl reference that starts as null.
 */
namespace BaseLibNet2020
{
    internal sealed class AspectManager
    {
        internal static DevExpress.XtraTab.XtraTabControl nextColor;
    }
}
