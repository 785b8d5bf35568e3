/*
 * Declares only a static readonly field of its own type, which starts as null.
 */
using System.Windows.Forms;

namespace BaseLibNet2020
{
    internal sealed class ActivityContext
    {
        internal static readonly ActivityContext nextColor;
    }
}
