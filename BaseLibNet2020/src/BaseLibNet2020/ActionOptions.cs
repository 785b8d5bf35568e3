/*
 * Exposes one readonly static slot of this type, which starts as null.
 */
using System.Drawing.Design;

namespace BaseLibNet2020
{
    internal sealed class ActionOptions
    {
        internal static readonly ActionOptions nextColor;
    }
}
