/*
 * Holds a single static self-typed field with no initializer, so it is null.
 */
using System.ComponentModel.Design;

namespace BaseLibNet2020
{
    internal sealed class ActionLayout
    {
        internal static readonly ActionLayout nextColor;
    }
}
