/*
 * Casts an object to TeltaZo.IOnFieldChanged with as, giving null when it does not implement it.
 */
namespace BaseLibNet2020
{
    internal sealed class DeviceHelper
    {
        internal static TeltaZo.IOnFieldChanged SortBookmark(object nextColor)
        {
            return nextColor as TeltaZo.IOnFieldChanged;
        }
    }
}
