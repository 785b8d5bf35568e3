using System.Collections.Generic;

namespace TeltaZo
{
	public partial class BindingList<T>
	{
		partial class AddinProvider
		{
			/// <summary>
			/// The column name: the names of the chain joined by dots; a record slot of an expanded
			/// list (id 0, 1, ...) is appended 1-based to its list's name, so slot 0 of "Rows" gives
			/// "Rows1.Qty", the field name GridObjectHelper gives that column.
			/// </summary>
			internal string GetFullPath()
			{
				List<AddinProvider> chain = GetChain();
				var parts = new List<string>();
				for (int i = 0; i < chain.Count; i++)
				{
					int next = i + 1 < chain.Count ? chain[i + 1].id : (int)Defs.Null;
					parts.Add(Defs.IsNull(next) || next == int.MaxValue - 1 ? chain[i].name : chain[i].name + (next + 1));
				}
				return string.Join(".", parts);
			}
		}
	}
}
