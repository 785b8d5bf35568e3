/*
 * Assigns the default GCHandle through a ref parameter, after which IsAllocated reports false.
 */
namespace BaseLibNet2020
{
    internal sealed class PartitionInvoker
    {
        internal static void SortBookmark(ref System.Runtime.InteropServices.GCHandle nextColor)
        {
            nextColor = default(System.Runtime.InteropServices.GCHandle);
        }
    }
}
