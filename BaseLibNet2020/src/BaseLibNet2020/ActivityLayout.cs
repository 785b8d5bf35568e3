/*
 * Exposes one readonly static slot of this type, which starts as null.
 */
using System.ComponentModel.Design;

namespace BaseLibNet2020
{
    internal sealed class ActivityLayout
    {
        internal static readonly ActivityLayout nextColor;
    }
}
