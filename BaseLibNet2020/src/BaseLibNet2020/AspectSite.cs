/*
 * Exposes one readonly static slot of this type, which starts as null.
 */
using System.ComponentModel.Design;
using System.Security.Permissions;

namespace BaseLibNet2020
{
    internal sealed class AspectSite
    {
        protected internal static readonly AspectSite nextColor;
    }
}
