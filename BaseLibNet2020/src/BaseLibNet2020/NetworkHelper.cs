/*
 * Declares sealed internal holder types, most with a static readonly self-typed field that reads
 * null. Network instead keeps a writable static array of System attributes. Three static
 * forwarders also appear: one reads an angle's deg member, one passes a member and target to a
 * reflection helper, and one returns the look-and-feel in effect for a DevExpress look-and-feel
 * object. The forwarders add no checks or caching, so each result and exception comes straight
 * from the callee.
 */
using BaseLibNet2020;
using System;

namespace BaseLibNet2020
{
    /// <summary>
    /// Writable and null until assigned; once set, the array's elements can also be changed in
    /// place by any code holding it.
    /// </summary>
    internal sealed class Network
    {
        /// <summary>
        /// System.Attribute comes from the System import; there is no local Attribute type in this
        /// namespace.
        /// </summary>
        internal static Attribute[] nextColor;
    }
}
namespace BaseLibNet2020
{
    /// <summary>
    /// Sealed and behaviourless; its readonly field, like the others in this file, is always null.
    /// </summary>
    internal sealed class NetworkAttribute
    {
        protected internal static readonly NetworkAttribute nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class NetworkCollection
    {
        internal static readonly NetworkCollection nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class NetworkContext
    {
        internal static readonly NetworkContext nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class NetworkConverter
    {
        protected internal static readonly NetworkConverter nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class NetworkDesigner
    {
        /// <summary>
        /// Returns the angle's deg member unchanged as a double; no unit conversion is done here.
        /// </summary>
        internal static double SortBookmark(global::TeltaZo.Angle a) => a.deg;
        protected internal static readonly NetworkDesigner nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class NetworkEditor
    {
        protected internal static readonly NetworkEditor nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class NetworkEventArgs
    {
        internal static readonly NetworkEventArgs nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class NetworkFactory
    {
        protected internal static readonly NetworkFactory nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class NetworkHelper
    {
        /// <summary>
        /// Shares the file's name but holds only a field that nothing assigns, so it reads null.
        /// </summary>
        internal static readonly NetworkHelper nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class NetworkInfo
    {
        protected internal static readonly NetworkInfo nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class NetworkInvoker
    {
        /// <summary>
        /// Forwards both arguments to ReflectUti.GetValue and returns its result unchanged; any
        /// exception it throws reaches the caller.
        /// </summary>
        internal static object SortBookmark(global::System.Reflection.MemberInfo member, object target) => global::TeltaZo.ReflectUti.GetValue(member, target);
        internal static readonly NetworkInvoker nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class NetworkLayout
    {
        protected internal static readonly NetworkLayout nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class NetworkLoader
    {
        protected internal static readonly NetworkLoader nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class NetworkManager
    {
        protected internal static readonly NetworkManager nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class NetworkOptions
    {
        protected internal static readonly NetworkOptions nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class NetworkProvider
    {
        /// <summary>
        /// Internal and readonly with no initializer, so reading it gives null.
        /// </summary>
        internal static readonly NetworkProvider nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class NetworkQueue
    {
        protected internal static readonly NetworkQueue nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class NetworkResolver
    {
        protected internal static readonly NetworkResolver nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class NetworkScope
    {
        /// <summary>
        /// ActiveLookAndFeel resolves which look-and-feel actually applies. When the object is set
        /// to use the default, the result is the shared default rather than the object passed in,
        /// so settings read from the result may differ from the argument's own.
        /// </summary>
        internal static global::DevExpress.LookAndFeel.UserLookAndFeel SortBookmark(global::DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel) => lookAndFeel.ActiveLookAndFeel;
        internal static readonly NetworkScope nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class NetworkService
    {
        internal static readonly NetworkService nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class NetworkSettings
    {
        internal static readonly NetworkSettings nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class NetworkSite
    {
        internal static readonly NetworkSite nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class NetworkStack
    {
        /// <summary>
        /// On this sealed class, protected internal adds no access beyond internal, and the field
        /// stays null.
        /// </summary>
        protected internal static readonly NetworkStack nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class NetworkTable
    {
        protected internal static readonly NetworkTable nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class NetworkToken
    {
        /// <summary>
        /// This is the final holder of the file; its field is never assigned and reads null.
        /// </summary>
        internal static readonly NetworkToken nextColor;
    }
}
