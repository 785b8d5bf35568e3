/*
 * Views an object as IComponent with as, returning null on a mismatch; DomainSerializer is the
 * counterpart that throws.
 */
using System.ComponentModel;

namespace BaseLibNet2020
{
    internal sealed class ImageLayout
    {
        internal static System.ComponentModel.IComponent SortBookmark(object nextColor)
        {
            return nextColor as System.ComponentModel.IComponent;
        }
    }
}
