using System.ComponentModel.Design.Serialization;

namespace BaseLibNet2020
{
    internal sealed class ActivatorSerializer
    {
        /// <summary>
        /// Never assigned here, so it stays null.
        /// </summary>
        internal static readonly ActivatorSerializer nextColor;
    }
}
