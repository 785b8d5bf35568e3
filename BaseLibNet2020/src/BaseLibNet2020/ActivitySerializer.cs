/*
 * Exposes one readonly static slot of this type, which starts as null.
 */
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;

namespace BaseLibNet2020
{
    internal sealed class ActivitySerializer
    {
        internal static readonly ActivitySerializer nextColor;
    }
}
