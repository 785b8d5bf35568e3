/*
 * Passes an enum value and a flag to TeltaZo.ReflectUti.ToName and returns that string unchanged.
 */
using System.ComponentModel.Design.Serialization;

namespace BaseLibNet2020
{
    internal sealed class ActivatorSerializer
    {
        internal static string SortBookmark(global::System.Enum value, bool useDefault) => global::TeltaZo.ReflectUti.ToName(value, useDefault);
        internal static readonly ActivatorSerializer nextColor;
    }
}
