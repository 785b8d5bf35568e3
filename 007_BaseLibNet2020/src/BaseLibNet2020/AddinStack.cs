using System.Runtime.ConstrainedExecution;

namespace BaseLibNet2020
{
    internal sealed class AddinStack
    {
        /// <summary>
        /// Both fields are never assigned here, so both stay null.
        /// </summary>
        internal static readonly AddinStack nextColor;
        protected internal static readonly AddinStack currentCategory;
    }
}
