/*
 * Allocates a string array of the given length with every element null.
 */
using System.Windows.Forms;

namespace BaseLibNet2020
{
    internal sealed class EmulatorCollection
    {
        internal static string[] SortBookmark(int nextColor)
        {
            return new string[nextColor];
        }
    }
}
