/*
 * Declares sealed internal types whose only state is a static readonly field of the type itself.
 * Nothing assigns these fields, so each reads as null. Two static forwarders also appear: one
 * joins delegates and one loads XML text into an existing document. The types share nothing and
 * need no order of calls; each forwarder hands its arguments straight to the framework, whose
 * exceptions reach the caller unchanged.
 */
using BaseLibNet2020;

namespace BaseLibNet2020
{
    /// <summary>
    /// Sealed and member-free apart from a static field, so "protected internal" is equivalent to
    /// "internal".
    /// </summary>
    internal sealed class FunctionAttribute
    {
        /// <summary>
        /// No initializer or static constructor sets this field, so every read returns null.
        /// </summary>
        protected internal static readonly FunctionAttribute nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FunctionCollection
    {
        /// <summary>
        /// Reachable from anywhere in the assembly; dereferencing it throws NullReferenceException
        /// because it never receives an instance.
        /// </summary>
        internal static readonly FunctionCollection nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FunctionContext
    {
        internal static readonly FunctionContext nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FunctionConverter
    {
        internal static readonly FunctionConverter nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FunctionDesigner
    {
        internal static readonly FunctionDesigner nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FunctionDictionary
    {
        internal static readonly FunctionDictionary nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FunctionEditor
    {
        protected internal static readonly FunctionEditor nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FunctionEventArgs
    {
        protected internal static readonly FunctionEventArgs nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FunctionFactory
    {
        protected internal static readonly FunctionFactory nextColor;
    }
}
namespace BaseLibNet2020
{
    /// <summary>
    /// Shares the file's name yet has no behaviour; its field, typed as the class itself, reads
    /// null because nothing assigns it.
    /// </summary>
    internal sealed class FunctionHelper
    {
        protected internal static readonly FunctionHelper nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FunctionInfo
    {
        protected internal static readonly FunctionInfo nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FunctionInvoker
    {
        internal static readonly FunctionInvoker nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FunctionLayout
    {
        protected internal static readonly FunctionLayout nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FunctionList
    {
        internal static readonly FunctionList nextColor;
        /// <summary>
        /// Delegate.Combine builds a new multicast delegate whose invocation list runs a's targets
        /// and then b's. If either argument is null, the other is returned as is; two nulls give
        /// null, and two delegates of different types throw ArgumentException. Neither input
        /// changes, so callers must keep the returned value.
        /// </summary>
        internal static global::System.Delegate SortBookmark(global::System.Delegate a, global::System.Delegate b) => global::System.Delegate.Combine(a, b);
    }
}
namespace BaseLibNet2020
{
    internal sealed class FunctionLoader
    {
        internal static readonly FunctionLoader nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FunctionManager
    {
        internal static readonly FunctionManager nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FunctionProvider
    {
        internal static readonly FunctionProvider nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FunctionQueue
    {
        protected internal static readonly FunctionQueue nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FunctionResolver
    {
        protected internal static readonly FunctionResolver nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FunctionSerializer
    {
        internal static readonly FunctionSerializer nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FunctionService
    {
        protected internal static readonly FunctionService nextColor;
    }
}
namespace BaseLibNet2020
{
    /// <summary>
    /// Both fields are readonly and never assigned, so each reads as null.
    /// </summary>
    internal sealed class FunctionSet
    {
        internal static readonly FunctionSet nextColor;
        protected internal static readonly FunctionSet currentCategory;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FunctionSettings
    {
        protected internal static readonly FunctionSettings nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FunctionSite
    {
        internal static readonly FunctionSite nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FunctionStack
    {
        internal static readonly FunctionStack nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FunctionStream
    {
        protected internal static readonly FunctionStream nextColor;
        /// <summary>
        /// LoadXml parses the string and replaces the document's whole content with the result,
        /// discarding earlier nodes; malformed text throws XmlException, and a null document throws
        /// NullReferenceException in this method.
        /// </summary>
        internal static void SortBookmark(global::System.Xml.XmlDocument document, string xml) => document.LoadXml(xml);
    }
}
namespace BaseLibNet2020
{
    internal sealed class FunctionTable
    {
        internal static readonly FunctionTable nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FunctionToken
    {
        protected internal static readonly FunctionToken nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FunctionTree
    {
        internal static readonly FunctionTree nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FunctionType
    {
        /// <summary>
        /// This is the last holder in the file and follows the same pattern: the field reads null,
        /// and the sealed class cannot be derived from.
        /// </summary>
        protected internal static readonly FunctionType nextColor;
    }
}
