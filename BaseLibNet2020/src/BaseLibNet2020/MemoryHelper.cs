/*
 * Declares sealed internal holder types, each with a static self-typed field that is readonly and
 * never assigned, and therefore null. One static accessor returns DevExpress's application-wide
 * default look-and-feel object. Nothing here keeps mutable state or needs a call order.
 */
using BaseLibNet2020;
using System;

namespace BaseLibNet2020
{
    /// <summary>
    /// Shares its name with System.Memory&lt;T&gt; only by name; the generic type is distinct, but
    /// the readonly field here is always null.
    /// </summary>
    internal sealed class Memory
    {
        internal static readonly Memory nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MemoryAttribute
    {
        /// <summary>
        /// On a sealed type, protected internal reaches no further than internal, so this null
        /// field is visible only inside the assembly.
        /// </summary>
        protected internal static readonly MemoryAttribute nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MemoryCollection
    {
        protected internal static readonly MemoryCollection nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MemoryContext
    {
        protected internal static readonly MemoryContext nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MemoryConverter
    {
        protected internal static readonly MemoryConverter nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MemoryDesigner
    {
        protected internal static readonly MemoryDesigner nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MemoryDictionary
    {
        /// <summary>
        /// The class holds no entries; its one field is readonly, unassigned and null.
        /// </summary>
        protected internal static readonly MemoryDictionary nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MemoryEditor
    {
        /// <summary>
        /// Returns UserLookAndFeel.Default, one shared object, so each call yields the same
        /// instance. A style or skin change made through the result applies to every DevExpress
        /// control that follows the default look-and-feel.
        /// </summary>
        internal static global::DevExpress.LookAndFeel.UserLookAndFeel SortBookmark() => global::DevExpress.LookAndFeel.UserLookAndFeel.Default;
        internal static readonly MemoryEditor nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MemoryEventArgs
    {
        internal static readonly MemoryEventArgs nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MemoryFactory
    {
        protected internal static readonly MemoryFactory nextColor;
    }
}
namespace BaseLibNet2020
{
    /// <summary>
    /// Shares the file's name but has only the null field; nothing in it reads or writes state.
    /// </summary>
    internal sealed class MemoryHelper
    {
        internal static readonly MemoryHelper nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MemoryInfo
    {
        protected internal static readonly MemoryInfo nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MemoryInvoker
    {
        internal static readonly MemoryInvoker nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MemoryLayout
    {
        /// <summary>
        /// No static constructor runs any setup, so this field stays at its default of null.
        /// </summary>
        protected internal static readonly MemoryLayout nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MemoryList
    {
        internal static readonly MemoryList nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MemoryLoader
    {
        protected internal static readonly MemoryLoader nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MemoryManager
    {
        protected internal static readonly MemoryManager nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MemoryOptions
    {
        protected internal static readonly MemoryOptions nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MemoryProvider
    {
        protected internal static readonly MemoryProvider nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MemoryQueue
    {
        protected internal static readonly MemoryQueue nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MemoryResolver
    {
        /// <summary>
        /// Readable anywhere in the assembly, but dereferencing it throws NullReferenceException.
        /// </summary>
        internal static readonly MemoryResolver nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MemoryScope
    {
        internal static readonly MemoryScope nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MemorySerializer
    {
        internal static readonly MemorySerializer nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MemoryService
    {
        internal static readonly MemoryService nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MemorySet
    {
        internal static readonly MemorySet nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MemorySite
    {
        /// <summary>
        /// Holds no instance data; its only member is the static field, which reads null.
        /// </summary>
        internal static readonly MemorySite nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MemoryStack
    {
        /// <summary>
        /// Follows the same holder shape: the field reads null, and the sealed class cannot be
        /// extended.
        /// </summary>
        protected internal static readonly MemoryStack nextColor;
    }
}
namespace BaseLibNet2020
{
    /// <summary>
    /// Hides System.IO.MemoryStream inside this namespace, so in-memory stream code here must
    /// qualify the framework type.
    /// </summary>
    internal sealed class MemoryStream
    {
        /// <summary>
        /// Always null; "protected internal" acts as "internal" on a sealed class.
        /// </summary>
        protected internal static readonly MemoryStream nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MemoryTable
    {
        internal static readonly MemoryTable nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MemoryToken
    {
        internal static readonly MemoryToken nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MemoryTree
    {
        /// <summary>
        /// This is the last holder of the file; its field, like each other readonly one here, is
        /// null.
        /// </summary>
        internal static readonly MemoryTree nextColor;
    }
}
