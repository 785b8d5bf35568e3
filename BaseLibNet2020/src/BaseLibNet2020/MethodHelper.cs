/*
 * Declares sealed internal holder types, each with a static self-typed field that is readonly,
 * unassigned and so null. Two static one-line accessors appear among them: one reads a nullable
 * double through a reference, and one tests a definition dictionary for a key. The types share no
 * state and need no particular order of calls.
 */
using BaseLibNet2020;

namespace BaseLibNet2020
{
    /// <summary>
    /// Sealed holder; each readonly field in this file has no initializer and stays null.
    /// </summary>
    internal sealed class Method
    {
        internal static readonly Method nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MethodAttribute
    {
        /// <summary>
        /// Has no initializer and the class has no static constructor, so this field reads null
        /// from the first access on.
        /// </summary>
        internal static readonly MethodAttribute nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MethodCollection
    {
        protected internal static readonly MethodCollection nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MethodContext
    {
        internal static readonly MethodContext nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MethodConverter
    {
        internal static readonly MethodConverter nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MethodDesigner
    {
        protected internal static readonly MethodDesigner nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MethodEditor
    {
        internal static readonly MethodEditor nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MethodFactory
    {
        internal static readonly MethodFactory nextColor;
    }
}
namespace BaseLibNet2020
{
    /// <summary>
    /// Shares the file's name but holds only the null field and has no methods.
    /// </summary>
    internal sealed class MethodHelper
    {
        protected internal static readonly MethodHelper nextColor;
    }
}
namespace BaseLibNet2020
{
    /// <summary>
    /// Hides System.Reflection.MethodInfo inside this namespace, so reflection code here must
    /// qualify the framework type.
    /// </summary>
    internal sealed class MethodInfo
    {
        protected internal static readonly MethodInfo nextColor;
    }
}
namespace BaseLibNet2020
{
    /// <summary>
    /// Both fields are readonly with no initializer, so both are always null.
    /// </summary>
    internal sealed class MethodInvoker
    {
        internal static readonly MethodInvoker nextColor;
        protected internal static readonly MethodInvoker currentCategory;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MethodLayout
    {
        internal static readonly MethodLayout nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MethodList
    {
        protected internal static readonly MethodList nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MethodManager
    {
        internal static readonly MethodManager nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MethodProvider
    {
        /// <summary>
        /// Reads Value without writing back through the reference, yet the caller must still pass
        /// an assignable variable. double? x = 1.5 returns 1.5, while a null x throws
        /// InvalidOperationException.
        /// </summary>
        internal static double SortBookmark(ref double? value) => value.Value;
        internal static readonly MethodProvider nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MethodQueue
    {
        protected internal static readonly MethodQueue nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MethodResolver
    {
        internal static readonly MethodResolver nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MethodScope
    {
        /// <summary>
        /// Visible across the assembly; any member access through it throws NullReferenceException.
        /// </summary>
        internal static readonly MethodScope nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MethodService
    {
        protected internal static readonly MethodService nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MethodSet
    {
        protected internal static readonly MethodSet nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MethodSettings
    {
        protected internal static readonly MethodSettings nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MethodSite
    {
        internal static readonly MethodSite nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MethodStack
    {
        protected internal static readonly MethodStack nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MethodTable
    {
        protected internal static readonly MethodTable nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MethodToken
    {
        protected internal static readonly MethodToken nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MethodTree
    {
        /// <summary>
        /// Protected internal here grants the same access as internal, because the class is sealed.
        /// </summary>
        protected internal static readonly MethodTree nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MethodType
    {
        protected internal static readonly MethodType nextColor;
        /// <summary>
        /// ContainsKey checks only the key, not the stored definition, so a key mapped to null
        /// still returns true. A null key throws ArgumentNullException, and a null dictionary
        /// throws NullReferenceException. Matching uses the dictionary's own comparer, which is
        /// ordinal and case-sensitive unless another was supplied at construction.
        /// </summary>
        internal static bool SortBookmark(global::System.Collections.Generic.Dictionary<string, global::TeltaZo.Fields.IDefinition> d, string key) => d.ContainsKey(key);
    }
}
