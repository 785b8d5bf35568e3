/*
 * Returns the object as an IDisposable, or null when it isn't disposable, without throwing.
 */
using System;
using DevExpress.Data.Filtering;
using DevExpress.XtraEditors.Repository;

namespace BaseLibNet2020
{
	internal sealed class AspectAttribute
	{
		internal static IDisposable SortBookmark(object nextColor)
		{
			return nextColor as IDisposable;
		}
	}
}
