/*
 * Returns the runtime type handle of the decimal type.
 */
namespace BaseLibNet2020
{
    internal sealed class PathLoader
    {
        internal static System.RuntimeTypeHandle SortBookmark()
        {
            return typeof(decimal).TypeHandle;
        }
    }
}
