/*
 * Casts an object to a DevExpress RepositoryItem. A null passes through, and other types throw
 * InvalidCastException.
 */
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;

namespace BaseLibNet2020
{
	internal sealed class AspectContext
	{
		internal static RepositoryItem SortBookmark(object nextColor)
		{
			return (RepositoryItem)nextColor;
		}
	}
}
