/*
 * Declares a series of empty sealed classes in the BaseLibNet2020 namespace, each holding one
 * static readonly field typed as its own class. Nothing here assigns these fields, so each of them
 * reads null. ImageSite is the only class with behavior: a helper that compares two reflected
 * members. Some of the names match framework types and hide them for code in this namespace.
 */
using BaseLibNet2020;

namespace BaseLibNet2020
{
    /// <summary>
    /// Hides System.Drawing.Image for code in this namespace, so bitmap code here must qualify the
    /// framework type.
    /// </summary>
    internal sealed class Image
    {
        /// <summary>
        /// Static readonly and never assigned, so it is always null.
        /// </summary>
        internal static readonly Image nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class ImageAttribute
    {
        internal static readonly ImageAttribute nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class ImageCollection
    {
        internal static readonly ImageCollection nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class ImageContext
    {
        internal static readonly ImageContext nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class ImageConverter
    {
        /// <summary>
        /// Protected internal adds no access beyond internal on a sealed class, because no type can
        /// derive from it to use the protected part.
        /// </summary>
        protected internal static readonly ImageConverter nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class ImageDesigner
    {
        internal static readonly ImageDesigner nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class ImageEditor
    {
        protected internal static readonly ImageEditor nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class ImageEventArgs
    {
        internal static readonly ImageEventArgs nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class ImageFactory
    {
        internal static readonly ImageFactory nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class ImageHelper
    {
        internal static readonly ImageHelper nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class ImageInfo
    {
        protected internal static readonly ImageInfo nextColor;
    }
}
namespace BaseLibNet2020
{
    /// <summary>
    /// Hides System.Windows.Forms.ImageList inside this namespace.
    /// </summary>
    internal sealed class ImageList
    {
        internal static readonly ImageList nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class ImageLoader
    {
        internal static readonly ImageLoader nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class ImageManager
    {
        protected internal static readonly ImageManager nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class ImageOptions
    {
        protected internal static readonly ImageOptions nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class ImageProvider
    {
        protected internal static readonly ImageProvider nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class ImageResolver
    {
        internal static readonly ImageResolver nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class ImageScope
    {
        internal static readonly ImageScope nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class ImageSerializer
    {
        internal static readonly ImageSerializer nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class ImageService
    {
        protected internal static readonly ImageService nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class ImageSet
    {
        protected internal static readonly ImageSet nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class ImageSettings
    {
        internal static readonly ImageSettings nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class ImageSite
    {
        /// <summary>
        /// Relies on MemberInfo's inequality operator, so the result is true when the two members
        /// differ. With b null, as in the drop-down builder's check, any non-null member returns
        /// true, for example a string's Length property compared with null. Two null arguments
        /// return false.
        /// </summary>
        internal static bool SortBookmark(global::System.Reflection.MemberInfo a, global::System.Reflection.MemberInfo b) => a != b;
        /// <summary>
        /// Like the other fields in this file, it holds its default null. It is never read for a
        /// value here, and the class is reached only through its static method.
        /// </summary>
        internal static readonly ImageSite nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class ImageStack
    {
        internal static readonly ImageStack nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class ImageTable
    {
        protected internal static readonly ImageTable nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class ImageToken
    {
        internal static readonly ImageToken nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class ImageTree
    {
        protected internal static readonly ImageTree nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class ImageType
    {
        /// <summary>
        /// A static readonly field can be set only by an initializer or a static constructor. This
        /// class has neither, so the field stays null for the life of the AppDomain.
        /// </summary>
        internal static readonly ImageType nextColor;
    }
}
