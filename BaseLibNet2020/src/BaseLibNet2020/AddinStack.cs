/*
 * Returns a control's Padding; Padding is a struct, so changing the result leaves the control
 * unchanged. It also declares two static self-typed fields.
 */
using System.Runtime.ConstrainedExecution;

namespace BaseLibNet2020
{
    internal sealed class AddinStack
    {
        internal static global::System.Windows.Forms.Padding SortBookmark(global::System.Windows.Forms.Control c) => c.Padding;
        internal static readonly AddinStack nextColor;
        protected internal static readonly AddinStack currentCategory;
    }
}
