/*
 * Exposes one readonly static slot of this type and no other members.
 */
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace BaseLibNet2020
{
    internal sealed class ActivatorTree
    {
        protected internal static readonly ActivatorTree nextColor;
    }
}
