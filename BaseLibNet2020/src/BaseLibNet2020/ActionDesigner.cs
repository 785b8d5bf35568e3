/*
 * Sealed type with one static readonly field of its own type, which starts as null.
 */
using System.ComponentModel.Design;

namespace BaseLibNet2020
{
    internal sealed class ActionDesigner
    {
        protected internal static readonly ActionDesigner nextColor;
    }
}
