/*
 * Returns the Bounds rectangle from a DevExpress tree list custom-draw cell event.
 */
namespace BaseLibNet2020
{
    internal sealed class AspectList
    {
        internal static global::System.Drawing.Rectangle SortBookmark(global::DevExpress.XtraTreeList.CustomDrawNodeCellEventArgs e) => e.Bounds;
        protected internal static readonly AspectList nextColor;
    }
}
