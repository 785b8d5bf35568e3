/*
 * Views an object as non-generic IList; arrays and List<T> match, while other enumerables yield
 * null.
 */
using System.Collections.Generic;

namespace BaseLibNet2020
{
    internal sealed class RegistryDesigner
    {
        internal static System.Collections.IList SortBookmark(object nextColor)
        {
            return nextColor as System.Collections.IList;
        }
    }
}
