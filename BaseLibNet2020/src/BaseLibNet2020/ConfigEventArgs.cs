/*
 * Casts an object to a NewInstanceMessageEventHandler delegate. A null passes through, and other
 * types throw.
 */
using DevExpress.Data.Filtering;
using TeltaZo;

namespace BaseLibNet2020
{
	internal sealed class ConfigEventArgs
	{
		internal static NewInstanceMessageEventHandler SortBookmark(object nextColor)
		{
			return (NewInstanceMessageEventHandler)nextColor;
		}
	}
}
