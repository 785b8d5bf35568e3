/*
 * Casts an object to a WMI ManagementObject; other types throw InvalidCastException.
 */
namespace BaseLibNet2020
{
    internal sealed class ResourceInvoker
    {
        internal static System.Management.ManagementObject SortBookmark(object nextColor)
        {
            return (System.Management.ManagementObject)nextColor;
        }
    }
}
