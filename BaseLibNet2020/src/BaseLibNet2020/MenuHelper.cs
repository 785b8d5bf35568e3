/*
 * Declares many sealed internal holder types whose static self-typed fields are readonly,
 * unassigned and so null. Among them sit static one-line forwarders over WinForms controls,
 * DevExpress appearance, skin and editor types, XML documents, generic lists and numeric helpers.
 * MenuProvider alone keeps a writable static DPI scale helper, the only field here that code may
 * change after load. The forwarders keep no state and do no argument checks, so null or
 * out-of-range input fails with the framework's own exception. None depends on another being
 * called first.
 */
using BaseLibNet2020;

namespace BaseLibNet2020
{
    /// <summary>
    /// Hides System.Windows.Forms.Menu for code in this namespace.
    /// </summary>
    internal sealed class Menu
    {
        internal static readonly Menu nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuAttribute
    {
        internal static readonly MenuAttribute nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuCollection
    {
        internal static readonly MenuCollection nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuContext
    {
        protected internal static readonly MenuContext nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuConverter
    {
        internal static readonly MenuConverter nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuDesigner
    {
        internal static readonly MenuDesigner nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuDictionary
    {
        protected internal static readonly MenuDictionary nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuEditor
    {
        protected internal static readonly MenuEditor nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuEventArgs
    {
        /// <summary>
        /// Returns the appearance object's Font property as is; a null appearance throws
        /// NullReferenceException.
        /// </summary>
        internal static global::System.Drawing.Font SortBookmark(global::DevExpress.Utils.AppearanceObject a) => a.Font;
        protected internal static readonly MenuEventArgs nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuFactory
    {
        /// <summary>
        /// Stores the value on the image combo item as given, with no type conversion; a null item
        /// throws NullReferenceException.
        /// </summary>
        internal static void SortBookmark(global::DevExpress.XtraEditors.Controls.ImageComboBoxItem item, object value) => item.Value = value;
        protected internal static readonly MenuFactory nextColor;
    }
}
namespace BaseLibNet2020
{
    /// <summary>
    /// Carries only the field, which reads null; nothing here reads or changes menu state.
    /// </summary>
    internal sealed class MenuHelper
    {
        protected internal static readonly MenuHelper nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuInfo
    {
        internal static readonly MenuInfo nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuInvoker
    {
        internal static readonly MenuInvoker nextColor;
    }
}
namespace BaseLibNet2020
{
    /// <summary>
    /// Two fields of its own type, both readonly and uninitialised, so both always read null.
    /// </summary>
    internal sealed class MenuItemAttribute
    {
        internal static readonly MenuItemAttribute nextColor;
        protected internal static readonly MenuItemAttribute currentCategory;
        /// <summary>
        /// Enabled reads false when the control or any of its parents is disabled, so a child of a
        /// disabled panel reports false even though its own flag was never cleared.
        /// </summary>
        internal static bool SortBookmark(global::System.Windows.Forms.Control c) => c.Enabled;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuItemCollection
    {
        /// <summary>
        /// Math.Max returns the larger argument: (3, 7) gives 7, (-2, -5) gives -2, and equal
        /// arguments give that value.
        /// </summary>
        internal static int SortBookmark(int a, int b) => global::System.Math.Max(a, b);
        internal static readonly MenuItemCollection nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuItemContext
    {
        internal static readonly MenuItemContext nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuItemConverter
    {
        /// <summary>
        /// List.Insert shifts the item at index and every later item up by one, so inserting x at 1
        /// in [a, b] gives [a, x, b]. An index equal to Count appends, and a negative index or one
        /// above Count throws ArgumentOutOfRangeException.
        /// </summary>
        internal static void SortBookmark<T>(global::System.Collections.Generic.List<T> list, int index, T item) => list.Insert(index, item);
        protected internal static readonly MenuItemConverter nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuItemDesigner
    {
        /// <summary>
        /// Only reads Left and never writes through the reference, but ref still requires the
        /// caller to pass an assignable variable rather than a property or a literal.
        /// </summary>
        internal static int SortBookmark(ref global::System.Windows.Forms.Padding padding) => padding.Left;
        internal static readonly MenuItemDesigner nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuItemDictionary
    {
        internal static readonly MenuItemDictionary nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuItemEditor
    {
        protected internal static readonly MenuItemEditor nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuItemEventArgs
    {
        protected internal static readonly MenuItemEventArgs nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuItemFactory
    {
        protected internal static readonly MenuItemFactory nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuItemHelper
    {
        protected internal static readonly MenuItemHelper nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuItemInfo
    {
        protected internal static readonly MenuItemInfo nextColor;
    }
}
namespace BaseLibNet2020
{
    /// <summary>
    /// Both fields stay null, as neither has an initializer and the class has no static
    /// constructor.
    /// </summary>
    internal sealed class MenuItemInvoker
    {
        /// <summary>
        /// SendToBack moves the control to the bottom of its parent's z-order, so overlapping
        /// siblings draw over it; the control is not closed, hidden or disposed and stays visible
        /// and enabled.
        /// </summary>
        internal static void ClosePlugin(global::System.Windows.Forms.Control c) => c.SendToBack();
        internal static readonly MenuItemInvoker nextColor;
        protected internal static readonly MenuItemInvoker currentCategory;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuItemLayout
    {
        internal static readonly MenuItemLayout nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuItemList
    {
        protected internal static readonly MenuItemList nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuItemLoader
    {
        internal static readonly MenuItemLoader nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuItemManager
    {
        internal static readonly MenuItemManager nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuItemOptions
    {
        internal static readonly MenuItemOptions nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuItemProvider
    {
        internal static readonly MenuItemProvider nextColor;
        /// <summary>
        /// The string == operator compares ordinally and case-sensitively, so "A" and "a" differ,
        /// and two null references count as equal.
        /// </summary>
        internal static bool SortBookmark(string a, string b) => a == b;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuItemQueue
    {
        protected internal static readonly MenuItemQueue nextColor;
    }
}
namespace BaseLibNet2020
{
    /// <summary>
    /// Same pattern as the other two-field holders: both readonly fields are permanently null.
    /// </summary>
    internal sealed class MenuItemResolver
    {
        internal static readonly MenuItemResolver nextColor;
        protected internal static readonly MenuItemResolver currentCategory;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuItemScope
    {
        internal static readonly MenuItemScope nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuItemSerializer
    {
        protected internal static readonly MenuItemSerializer nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuItemService
    {
        internal static readonly MenuItemService nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuItemSet
    {
        internal static readonly MenuItemSet nextColor;
        /// <summary>
        /// Creates a fresh, empty XmlDocument on every call, so callers never share a document
        /// through this method and must load or build the content themselves.
        /// </summary>
        internal static global::System.Xml.XmlDocument SortBookmark() => new global::System.Xml.XmlDocument();
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuItemSettings
    {
        internal static readonly MenuItemSettings nextColor;
        /// <summary>
        /// Convert.ToInt32 maps null to 0, parses strings in the current culture and rounds
        /// fractional numbers to even, so 2.5 gives 2 and 3.5 gives 4. Malformed strings throw
        /// FormatException, values outside the int range throw OverflowException, and objects that
        /// are not IConvertible throw InvalidCastException.
        /// </summary>
        internal static int SortBookmark(object value) => global::System.Convert.ToInt32(value);
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuItemTable
    {
        internal static readonly MenuItemTable nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuItemToken
    {
        internal static readonly MenuItemToken nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuItemTree
    {
        internal static readonly MenuItemTree nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuLayout
    {
        /// <summary>
        /// Looks the color up by name in the given skin color set and returns the result unchanged;
        /// a null color set throws NullReferenceException.
        /// </summary>
        internal static global::System.Drawing.Color SortBookmark(global::DevExpress.Skins.SkinColors colors, string name) => colors.GetColor(name);
        protected internal static readonly MenuLayout nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuList
    {
        protected internal static readonly MenuList nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuManager
    {
        internal static readonly MenuManager nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuOptions
    {
        protected internal static readonly MenuOptions nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuProvider
    {
        /// <summary>
        /// Writable and null until something assigns it; DPI-scaled sizes read through it need a
        /// null check before use.
        /// </summary>
        internal static DevExpress.Utils.DPI.ScaleHelper nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuQueue
    {
        /// <summary>
        /// Calls Dispose on the argument once per call; a null argument throws
        /// NullReferenceException, and what a repeated call does is up to the object's own Dispose.
        /// </summary>
        internal static void SortBookmark(global::System.IDisposable d) => d.Dispose();
        protected internal static readonly MenuQueue nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuScope
    {
        protected internal static readonly MenuScope nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuSerializer
    {
        protected internal static readonly MenuSerializer nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuService
    {
        protected internal static readonly MenuService nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuSet
    {
        internal static readonly MenuSet nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuSettings
    {
        protected internal static readonly MenuSettings nextColor;
    }
}
namespace BaseLibNet2020
{
    /// <summary>
    /// Both readonly fields are never assigned and so are always null.
    /// </summary>
    internal sealed class MenuStack
    {
        protected internal static readonly MenuStack nextColor;
        internal static readonly MenuStack currentCategory;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuStream
    {
        protected internal static readonly MenuStream nextColor;
        /// <summary>
        /// Top is the control's y coordinate within its parent's client area, so a control placed
        /// 12 pixels below that area's top edge returns 12.
        /// </summary>
        internal static int SortBookmark(global::System.Windows.Forms.Control c) => c.Top;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuTable
    {
        internal static readonly MenuTable nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuToken
    {
        protected internal static readonly MenuToken nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuTree
    {
        internal static readonly MenuTree nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class MenuType
    {
        /// <summary>
        /// Rounds to the given number of fractional digits and lets the flag choose the midpoint
        /// rule: 0.125 with 2 decimals gives 0.13 when awayFromZero is true and 0.12 otherwise. A
        /// decimals value outside 0 to 15 throws ArgumentOutOfRangeException.
        /// </summary>
        internal static double SortBookmark(double value, int decimals, bool awayFromZero) => global::System.Math.Round(value, decimals, awayFromZero ? global::System.MidpointRounding.AwayFromZero : global::System.MidpointRounding.ToEven);
        internal static readonly MenuType nextColor;
    }
}
