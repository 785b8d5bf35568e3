/*
 * Sealed type with one static readonly field of its own type, which starts as null.
 */
using System.Drawing.Drawing2D;

namespace BaseLibNet2020
{
    internal sealed class AspectInfo
    {
        protected internal static readonly AspectInfo nextColor;
    }
}
