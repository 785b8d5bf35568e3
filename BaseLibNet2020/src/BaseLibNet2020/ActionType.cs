/*
 * Wraps ToString on any object; a null argument throws NullReferenceException.
 */
using System.Windows.Forms;

namespace BaseLibNet2020
{
    internal sealed class ActionType
    {
        protected internal static readonly ActionType nextColor;
        internal static string SortBookmark(object value) => value.ToString();
    }
}
