/*
 * Declares sealed internal classes that mostly hold a null static readonly field of their own
 * type, plus two mutable static slots: IconSerializer keeps a DynamicMethod and IconToken a
 * StringBuilder. Those two lack readonly, so any code in the assembly may assign them at any time,
 * and every reader then sees the same shared object. Nothing here sets them, so code that reads
 * either one must first check for null or make sure an assignment has already run.
 */
using BaseLibNet2020;
using System.Reflection.Emit;
using System.Text;

namespace BaseLibNet2020
{
    internal sealed class Icon
    {
        /// <summary>
        /// The sealed class rules out subclasses, so protected internal acts as internal here; the
        /// field is readonly and never initialized, hence null.
        /// </summary>
        protected internal static readonly Icon nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class IconCollection
    {
        protected internal static readonly IconCollection nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class IconContext
    {
        internal static readonly IconContext nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class IconDesigner
    {
        internal static readonly IconDesigner nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class IconDictionary
    {
        protected internal static readonly IconDictionary nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class IconEditor
    {
        protected internal static readonly IconEditor nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class IconEventArgs
    {
        internal static readonly IconEventArgs nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class IconFactory
    {
        protected internal static readonly IconFactory nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class IconInfo
    {
        internal static readonly IconInfo nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class IconInvoker
    {
        internal static readonly IconInvoker nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class IconLayout
    {
        protected internal static readonly IconLayout nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class IconList
    {
        internal static readonly IconList nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class IconLoader
    {
        protected internal static readonly IconLoader nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class IconManager
    {
        protected internal static readonly IconManager nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class IconOptions
    {
        internal static readonly IconOptions nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class IconProvider
    {
        internal static readonly IconProvider nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class IconQueue
    {
        protected internal static readonly IconQueue nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class IconResolver
    {
        protected internal static readonly IconResolver nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class IconSerializer
    {
        /// <summary>
        /// Not readonly, so a DynamicMethod built elsewhere can be stored here and shared by all
        /// code in the assembly; it starts as null, so invoking through it before assignment throws
        /// NullReferenceException.
        /// </summary>
        internal static DynamicMethod nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class IconSet
    {
        protected internal static readonly IconSet nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class IconSettings
    {
        protected internal static readonly IconSettings nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class IconSite
    {
        protected internal static readonly IconSite nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class IconStack
    {
        protected internal static readonly IconStack nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class IconStream
    {
        internal static readonly IconStream nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class IconTable
    {
        internal static readonly IconTable nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class IconToken
    {
        /// <summary>
        /// Static and mutable, so one StringBuilder, once assigned, is shared by every caller.
        /// StringBuilder members are not synchronized, so concurrent appends from several threads
        /// need outside locking. Text left by one user also remains for the next unless it is
        /// cleared.
        /// </summary>
        internal static StringBuilder nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class IconTree
    {
        protected internal static readonly IconTree nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class IconType
    {
        protected internal static readonly IconType nextColor;
    }
}
