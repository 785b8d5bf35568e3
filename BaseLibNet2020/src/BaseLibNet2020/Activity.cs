/*
 * Turns a RuntimeTypeHandle back into its Type with Type.GetTypeFromHandle, so
 * typeof(int).TypeHandle from TemplateContext yields typeof(int).
 */
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace BaseLibNet2020
{
    internal sealed class Activity
    {
        internal static readonly Activity nextColor;
        internal static global::System.Type SortBookmark(global::System.RuntimeTypeHandle h) => global::System.Type.GetTypeFromHandle(h);
    }
}
