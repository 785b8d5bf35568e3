/*
 * Lets a SortedList keyed by double act as the open queue of an A* search: Push files a node under
 * its totalCost and Pop takes the lowest key.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq.Expressions;
using TeltaZo;

namespace BelleLio
{
	// Compare di tipo crescente
	internal class AscendingComparer : IComparer<double>
	{
		public int Compare(double x, double y)
		{
			// Equal values give -1, so this comparer never reports two keys as equal.
			if (x <= y)
				return -1;
			return 1;
		}
	}


	static class SortedListExtensions
	{
		internal static bool IsEmpty<TKey, TValue>(this SortedList<TKey, TValue> list)
		{
			return list.Count == 0;
		}

		internal static void Push<TNode>(this SortedList<double, TNode> list, TNode node) where TNode : class, AStar2<TNode>.INode
		{
			list.Add(node.totalCost, node);
		}

		internal static AStar2<TNode>.INode Pop<TNode>(this SortedList<double, TNode> list) where TNode : class, AStar2<TNode>.INode
		{
			// Index 0 holds the smallest key under the list's comparer; an empty list makes this
			// indexer throw.
			TNode c = list.Values[0];
			list.RemoveAt(0);
			return c;
		}
	}
}
