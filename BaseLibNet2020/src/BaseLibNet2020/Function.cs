/*
 * Casts an object to TeltaZo.Angle; incompatible objects throw an exception.
 */
namespace BaseLibNet2020
{
    internal sealed class Function
    {
        internal static TeltaZo.Angle SortBookmark(object nextColor)
        {
            return (TeltaZo.Angle)nextColor;
        }
    }
}
