/*
 * Declares a set of sealed internal classes, each carrying a static readonly field of its own type
 * that stays null because no initializer or static constructor sets it. FormFactory is the only
 * one with behaviour: it lists the names of resources embedded in a given assembly. The types
 * share no state and need no call order, and each field belongs to its own class alone.
 */
using BaseLibNet2020;

namespace BaseLibNet2020
{
    internal sealed class Form
    {
        /// <summary>
        /// Because the class is sealed, no subclass can exist, so protected internal here grants
        /// exactly internal access and any code in this assembly can read the field.
        /// </summary>
        protected internal static readonly Form nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FormAttribute
    {
        protected internal static readonly FormAttribute nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FormCollection
    {
        /// <summary>
        /// Readonly means this can be set only by an initializer or a static constructor of
        /// FormCollection itself; with neither present, every read yields null.
        /// </summary>
        internal static readonly FormCollection nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FormConverter
    {
        protected internal static readonly FormConverter nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FormDesigner
    {
        protected internal static readonly FormDesigner nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FormDictionary
    {
        internal static readonly FormDictionary nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FormEditor
    {
        protected internal static readonly FormEditor nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FormFactory
    {
        /// <summary>
        /// Forwards to Assembly.GetManifestResourceNames to get the names of the resources embedded
        /// in the given assembly, one string per resource; a null argument throws
        /// NullReferenceException at the call because nothing checks it first.
        /// </summary>
        internal static string[] SortBookmark(global::System.Reflection.Assembly assembly) => assembly.GetManifestResourceNames();
        /// <summary>
        /// Declared after the method but handled like the other fields: it is never assigned, so it
        /// reads as null.
        /// </summary>
        protected internal static readonly FormFactory nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FormInfo
    {
        protected internal static readonly FormInfo nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FormInvoker
    {
        internal static readonly FormInvoker nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FormLayout
    {
        internal static readonly FormLayout nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FormList
    {
        protected internal static readonly FormList nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FormLoader
    {
        protected internal static readonly FormLoader nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FormManager
    {
        internal static readonly FormManager nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FormOptions
    {
        protected internal static readonly FormOptions nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FormProvider
    {
        protected internal static readonly FormProvider nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FormQueue
    {
        protected internal static readonly FormQueue nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FormScope
    {
        protected internal static readonly FormScope nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FormSerializer
    {
        internal static readonly FormSerializer nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FormService
    {
        internal static readonly FormService nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FormSet
    {
        protected internal static readonly FormSet nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FormSettings
    {
        protected internal static readonly FormSettings nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FormSite
    {
        internal static readonly FormSite nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FormStream
    {
        internal static readonly FormStream nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FormTable
    {
        internal static readonly FormTable nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FormToken
    {
        protected internal static readonly FormToken nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class FormTree
    {
        protected internal static readonly FormTree nextColor;
    }
}
