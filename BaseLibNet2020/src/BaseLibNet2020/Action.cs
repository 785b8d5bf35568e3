/*
 * Sealed type with one static readonly field of its own type, which starts as null.
 */
using System.Security;

namespace BaseLibNet2020
{
    internal sealed class Action
    {
        protected internal static readonly Action nextColor;
    }
}
