/*
 * Soft-casts to DevExpress GroupOperator with as, returning null for a null input or for other
 * criteria operators such as BinaryOperator.
 */
using System.ComponentModel.Design.Serialization;

namespace BaseLibNet2020
{
    internal sealed class MethodSerializer
    {
        internal static DevExpress.Data.Filtering.GroupOperator SortBookmark(object nextColor)
        {
            return nextColor as DevExpress.Data.Filtering.GroupOperator;
        }
    }
}
