/*
 * Hard-casts an object to FunctionOperator, so other types throw InvalidCastException;
 * GroupDesigner does the same conversion with as and returns null instead.
 */
using System.Windows;
using System.Windows.Forms;

namespace BaseLibNet2020
{
    internal sealed class DialogDictionary
    {
        internal static DevExpress.Data.Filtering.FunctionOperator SortBookmark(object nextColor)
        {
            return (DevExpress.Data.Filtering.FunctionOperator)nextColor;
        }
    }
}
