/*
 * Declares a run of sealed internal types, each holding a static readonly field named nextColor
 * whose type is the class itself; nothing assigns these fields, so each reads null. A few types
 * also carry a one-line static SortBookmark that forwards to a framework member. The types share
 * no state and never call one another, so no call order applies, and each forwarder passes its
 * arguments straight through, leaving checks and exceptions to the framework.
 */
using BaseLibNet2020;

namespace BaseLibNet2020
{
    /// <summary>
    /// Shares its simple name with System.IO.File; inside this namespace this type wins, so file
    /// I/O here needs the full System.IO name.
    /// </summary>
    internal sealed class File
    {
        /// <summary>
        /// Readonly with no initializer, so always null; "protected internal" behaves as "internal"
        /// because the class is sealed.
        /// </summary>
        protected internal static readonly File nextColor;
    }
}
namespace BaseLibNet2020
{
    /// <summary>
    /// Like each holder here, the field is typed as its own class, so reading it gives a null
    /// reference of that type, never an instance.
    /// </summary>
    internal sealed class FileAttribute
    {
        protected internal static readonly FileAttribute nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FileCollection
    {
        internal static readonly FileCollection nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FileContext
    {
        protected internal static readonly FileContext nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FileDesigner
    {
        /// <summary>
        /// Indexes the list directly with no bounds check of its own: for a three-item list, index
        /// 0 to 2 return items, index 3 or -1 throws ArgumentOutOfRangeException, and a null list
        /// throws NullReferenceException.
        /// </summary>
        internal static T SortBookmark<T>(global::System.Collections.Generic.List<T> list, int index) => list[index];
        protected internal static readonly FileDesigner nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FileDictionary
    {
        internal static readonly FileDictionary nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FileEventArgs
    {
        internal static readonly FileEventArgs nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FileFactory
    {
        internal static readonly FileFactory nextColor;
    }
}
namespace BaseLibNet2020
{
    /// <summary>
    /// Shares its name with the file it sits in but, like its neighbours, has no behaviour beyond a
    /// field that reads null.
    /// </summary>
    internal sealed class FileHelper
    {
        internal static readonly FileHelper nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FileInvoker
    {
        protected internal static readonly FileInvoker nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FileLayout
    {
        internal static readonly FileLayout nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FileList
    {
        protected internal static readonly FileList nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FileLoader
    {
        internal static readonly FileLoader nextColor;
    }
}
namespace BaseLibNet2020
{
    /// <summary>
    /// Holds two fields of its own type, both readonly and uninitialised, so both are always null.
    /// </summary>
    internal sealed class FileManager
    {
        /// <summary>
        /// Moves the control to the top of its parent's z-order, so it draws over overlapping
        /// siblings; a null control throws NullReferenceException before anything changes.
        /// </summary>
        internal static void SortBookmark(global::System.Windows.Forms.Control c) => c.BringToFront();
        protected internal static readonly FileManager nextColor;
        internal static readonly FileManager currentCategory;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FileOptions
    {
        internal static readonly FileOptions nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FileProvider
    {
        protected internal static readonly FileProvider nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FileQueue
    {
        protected internal static readonly FileQueue nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FileResolver
    {
        internal static readonly FileResolver nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FileScope
    {
        protected internal static readonly FileScope nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FileSerializer
    {
        protected internal static readonly FileSerializer nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FileService
    {
        protected internal static readonly FileService nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FileSet
    {
        protected internal static readonly FileSet nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FileSettings
    {
        protected internal static readonly FileSettings nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FileSite
    {
        internal static readonly FileSite nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FileStack
    {
        protected internal static readonly FileStack nextColor;
    }
}
namespace BaseLibNet2020
{
    /// <summary>
    /// Hides System.IO.FileStream for code in this namespace; stream code here must qualify the
    /// framework type.
    /// </summary>
    internal sealed class FileStream
    {
        /// <summary>
        /// Reads the nullable through a reference and never writes back, yet ref still requires the
        /// caller to pass an assignable variable rather than a literal; int? x = 5 returns 5, while
        /// x = null makes Value throw InvalidOperationException.
        /// </summary>
        internal static int SortBookmark(ref int? value) => value.Value;
        internal static readonly FileStream nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FileTable
    {
        internal static readonly FileTable nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FileToken
    {
        internal static readonly FileToken nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FileTree
    {
        protected internal static readonly FileTree nextColor;
    }
}
