/*
 * Declares only a static readonly field of its own type, which starts as null.
 */
using System.Drawing.Design;

namespace BaseLibNet2020
{
    internal sealed class ActionEditor
    {
        internal static readonly ActionEditor nextColor;
    }
}
