/*
 * Casts an object to TeltaZo.Expander. A null passes through, and other types throw
 * InvalidCastException.
 */
using DevExpress.Data.Filtering;
using DevExpress.XtraEditors;
using TeltaZo;

namespace BaseLibNet2020
{
	internal sealed class ControlDictionary
	{
		internal static TeltaZo.Expander SortBookmark(object nextColor)
		{
			return (TeltaZo.Expander)nextColor;
		}
	}
}
