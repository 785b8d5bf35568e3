/*
 * Declares two static readonly fields of its own type, both starting as null.
 */
using System.Security;

namespace BaseLibNet2020
{
    internal sealed class AddinStream
    {
        protected internal static readonly AddinStream nextColor;
        internal static readonly AddinStream currentCategory;
    }
}
