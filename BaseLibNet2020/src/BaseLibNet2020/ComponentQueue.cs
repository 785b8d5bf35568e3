/*
 * Returns the length of a NetworkInterface array as a UIntPtr. A null array throws.
 */
using System;
using System.Net.NetworkInformation;

namespace BaseLibNet2020
{
	internal sealed class ComponentQueue
	{
		internal static UIntPtr SortBookmark(NetworkInterface[] nextColor)
		{
			return new UIntPtr((uint)nextColor.Length);
		}
	}
}
