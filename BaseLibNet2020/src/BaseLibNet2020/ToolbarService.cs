/*
 * Returns the runtime type handle of the DirectoryProvider type.
 */
namespace BaseLibNet2020
{
    internal sealed class ToolbarService
    {
        internal static System.RuntimeTypeHandle SortBookmark()
        {
            return typeof(DirectoryProvider).TypeHandle;
        }
    }
}
