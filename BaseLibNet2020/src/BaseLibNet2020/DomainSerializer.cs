/*
 * Casts an object to IComponent; non-components throw InvalidCastException, while null passes
 * through.
 */
namespace BaseLibNet2020
{
    internal sealed class DomainSerializer
    {
        internal static System.ComponentModel.IComponent SortBookmark(object nextColor)
        {
            return (System.ComponentModel.IComponent)nextColor;
        }
    }
}
