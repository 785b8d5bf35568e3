/*
 * Hard-casts to TeltaZo.IFieldChangeEvent; PackageContext is the counterpart that returns null on
 * a mismatch.
 */
namespace BaseLibNet2020
{
    internal sealed class ImageDictionary
    {
        internal static TeltaZo.IFieldChangeEvent SortBookmark(object nextColor)
        {
            return (TeltaZo.IFieldChangeEvent)nextColor;
        }
    }
}
