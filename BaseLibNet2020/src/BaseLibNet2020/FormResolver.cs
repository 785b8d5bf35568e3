/*
 * Resets a Size passed by ref to its default, making Width and Height zero.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BaseLibNet2020
{
    internal sealed class FormResolver
    {
        internal static void SortBookmark(ref Size nextColor)
        {
            nextColor = default(Size);
        }
    }
}
