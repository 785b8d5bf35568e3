/*
 * Sealed type with one static readonly field of its own type, which starts as null.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace BaseLibNet2020
{
    internal sealed class AspectDesigner
    {
        protected internal static readonly AspectDesigner nextColor;
    }
}
