/*
 * Declares sealed internal holder types, most with a static readonly self-typed field that reads
 * null. Alongside them sit a few static one-line setters for DevExpress editor repository items
 * and one getter on an attribute type. GroupLoader alone keeps a writable static TreeListNode,
 * which needs the tree-list nodes import. That field is the only shared mutable state here, and it
 * stays null until some code assigns it. The setters write straight into the repository item
 * passed in, and none of them checks for null.
 */
using BaseLibNet2020;
using DevExpress.XtraTreeList.Nodes;

namespace BaseLibNet2020
{
    /// <summary>
    /// Sealed holder types in this file carry no behaviour; every readonly field here is always
    /// null.
    /// </summary>
    internal sealed class Group
    {
        internal static readonly Group nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class GroupAttribute
    {
        protected internal static readonly GroupAttribute nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class GroupCollection
    {
        protected internal static readonly GroupCollection nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class GroupContext
    {
        /// <summary>
        /// Assigns the check style on the given check-edit repository item exactly as passed, with
        /// no validation here; a null item throws NullReferenceException.
        /// </summary>
        internal static void SortBookmark(global::DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit p, global::DevExpress.XtraEditors.Controls.CheckStyles value) => p.CheckStyle = value;
        protected internal static readonly GroupContext nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class GroupConverter
    {
        protected internal static readonly GroupConverter nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class GroupEventArgs
    {
        protected internal static readonly GroupEventArgs nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class GroupFactory
    {
        internal static readonly GroupFactory nextColor;
    }
}
namespace BaseLibNet2020
{
    /// <summary>
    /// Holds nothing but a field that reads null; on a sealed class, protected internal grants no
    /// more access than internal.
    /// </summary>
    internal sealed class GroupHelper
    {
        protected internal static readonly GroupHelper nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class GroupInfo
    {
        internal static readonly GroupInfo nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class GroupInvoker
    {
        protected internal static readonly GroupInvoker nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class GroupLayout
    {
        /// <summary>
        /// The field is internal rather than protected internal, which on a sealed class makes no
        /// difference to who can read it.
        /// </summary>
        internal static readonly GroupLayout nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class GroupList
    {
        protected internal static readonly GroupList nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class GroupLoader
    {
        /// <summary>
        /// Unlike its neighbours this field is writable, so any code in the assembly may replace
        /// the node; it reads null until first assigned.
        /// </summary>
        internal static TreeListNode nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class GroupManager
    {
        internal static readonly GroupManager nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class GroupOptions
    {
        internal static readonly GroupOptions nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class GroupProvider
    {
        /// <summary>
        /// Sets how the popup of the given popup-based repository item opens, writing the
        /// ShowDropDown value unchanged; a null item throws NullReferenceException.
        /// </summary>
        internal static void SortBookmark(global::DevExpress.XtraEditors.Repository.RepositoryItemPopupBase p, global::DevExpress.XtraEditors.Controls.ShowDropDown value) => p.ShowDropDown = value;
        protected internal static readonly GroupProvider nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class GroupQueue
    {
        /// <summary>
        /// Returns the rows member of the given attribute as is; a null attribute throws
        /// NullReferenceException.
        /// </summary>
        internal static int SortBookmark(global::TeltaZo.AutoFieldsControl.StringDefinitionAttribute d) => d.rows;
        protected internal static readonly GroupQueue nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class GroupResolver
    {
        protected internal static readonly GroupResolver nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class GroupScope
    {
        protected internal static readonly GroupScope nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class GroupService
    {
        protected internal static readonly GroupService nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class GroupSet
    {
        internal static readonly GroupSet nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class GroupSettings
    {
        internal static readonly GroupSettings nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class GroupSite
    {
        protected internal static readonly GroupSite nextColor;
        /// <summary>
        /// Writes true or false directly to ReadOnly on the repository item; a null item throws
        /// NullReferenceException.
        /// </summary>
        internal static void SortBookmark(global::DevExpress.XtraEditors.Repository.RepositoryItem p, bool value) => p.ReadOnly = value;
    }
}
namespace BaseLibNet2020
{
    internal sealed class GroupStack
    {
        internal static readonly GroupStack nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class GroupStream
    {
        protected internal static readonly GroupStream nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class GroupTable
    {
        protected internal static readonly GroupTable nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class GroupToken
    {
        internal static readonly GroupToken nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class GroupTree
    {
        protected internal static readonly GroupTree nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class GroupType
    {
        /// <summary>
        /// This is the final holder in this file; its internal field reads null, so callers must
        /// not dereference it.
        /// </summary>
        internal static readonly GroupType nextColor;
    }
}
