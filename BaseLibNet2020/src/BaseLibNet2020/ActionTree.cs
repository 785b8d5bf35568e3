/*
 * Sealed type with one static readonly field of its own type, which starts as null.
 */
using System.Windows.Forms;

namespace BaseLibNet2020
{
    internal sealed class ActionTree
    {
        protected internal static readonly ActionTree nextColor;
    }
}
