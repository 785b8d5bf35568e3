/*
 * Declares only a static readonly field of its own type, which starts as null.
 */
using System.ComponentModel.Design.Serialization;

namespace BaseLibNet2020
{
    internal sealed class ActivitySettings
    {
        internal static readonly ActivitySettings nextColor;
    }
}
