/*
 * Holds a single static self-typed field with no initializer, so it is null.
 */
using System.Drawing.Design;

namespace BaseLibNet2020
{
    internal sealed class AspectEditor
    {
        protected internal static readonly AspectEditor nextColor;
    }
}
