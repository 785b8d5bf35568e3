/*
 * Converts an object to ILocalizerPrefix with an as-cast, which gives null on a type mismatch
 * instead of throwing.
 */
using DevExpress.XtraEditors.Repository;
using TeltaZo;

namespace BaseLibNet2020
{
	internal sealed class ActionProvider
	{
		internal static ILocalizerPrefix SortBookmark(object nextColor)
		{
			return nextColor as ILocalizerPrefix;
		}
	}
}
