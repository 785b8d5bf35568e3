/*
 * Casts an object to a DevExpress RibbonPage and throws InvalidCastException on a mismatch.
 */
using DevExpress.XtraBars.Ribbon;
using TeltaZo;

namespace BaseLibNet2020
{
	internal sealed class ConditionHelper
	{
		internal static RibbonPage SortBookmark(object nextColor)
		{
			return (RibbonPage)nextColor;
		}
	}
}
