/*
 * Exposes one readonly static slot of this type, which starts as null.
 */
using System.Windows.Forms.Design;

namespace BaseLibNet2020
{
    internal sealed class AddinToken
    {
        protected internal static readonly AddinToken nextColor;
    }
}
