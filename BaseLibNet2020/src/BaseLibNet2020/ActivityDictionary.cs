/*
 * Sets a WinForms control's Visible flag, and declares two static readonly self-typed fields,
 * nextColor and currentCategory, with no initializers.
 */
using System.ComponentModel.Design;

namespace BaseLibNet2020
{
    internal sealed class ActivityDictionary
    {
        internal static void SortBookmark(global::System.Windows.Forms.Control c, bool visible) => c.Visible = visible;
        protected internal static readonly ActivityDictionary nextColor;
        internal static readonly ActivityDictionary currentCategory;
    }
}
