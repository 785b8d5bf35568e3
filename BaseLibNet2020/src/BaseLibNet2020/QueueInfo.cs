/*
 * Returns the runtime type handle of the bool type.
 */
namespace BaseLibNet2020
{
    internal sealed class QueueInfo
    {
        internal static System.RuntimeTypeHandle SortBookmark()
        {
            return typeof(bool).TypeHandle;
        }
    }
}
