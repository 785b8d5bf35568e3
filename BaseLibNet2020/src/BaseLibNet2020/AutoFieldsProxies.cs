// More one-line proxy targets (AutoFieldsControl, TreeLink, BookmarkSet): each is the cast, typeof,
// array creation, member access or call evident from its call sites.
namespace BaseLibNet2020
{
	internal sealed class TemplateInfo
	{
		/// <summary>
		/// Returns the assembly that holds this code, which is this library, whichever assembly the
		/// caller is in.
		/// </summary>
		internal static global::System.Reflection.Assembly SortBookmark() => global::System.Reflection.Assembly.GetExecutingAssembly();
	}
	internal sealed class PcitureInvoker
	{
		/// <summary>
		/// Loads the named assembly for inspection only; code in it cannot be run through the
		/// returned object.
		/// </summary>
		internal static global::System.Reflection.Assembly SortBookmark(string name) => global::System.Reflection.Assembly.ReflectionOnlyLoad(name);
	}
	internal sealed class PathStream
	{
		/// <summary>
		/// Name is the full display name of the assembly being resolved, not just the simple name.
		/// </summary>
		internal static string SortBookmark(global::System.ResolveEventArgs args) => args.Name;
	}
	internal sealed class ClientEditor
	{
		/// <summary>
		/// Gives null when no resource has exactly this name. Resource names are case-sensitive.
		/// </summary>
		internal static global::System.IO.Stream SortBookmark(global::System.Reflection.Assembly assembly, string name) => assembly.GetManifestResourceStream(name);
	}
	internal sealed class ToolbarLoader
	{
		/// <summary>
		/// Either argument may be null; string.Concat treats null as an empty string.
		/// </summary>
		internal static string SortBookmark(object a, object b) => string.Concat(a, b);
	}
	internal sealed class AssemblyManager
	{
		/// <summary>
		/// Never assigned: static readonly with no initializer or static constructor, so it is
		/// always null.
		/// </summary>
		internal static readonly global::System.Reflection.MemberInfo nextColor;
	}
	internal sealed class AssemblySettings
	{
		/// <summary>
		/// Current is only valid after a MoveNext that returned true.
		/// </summary>
		internal static object SortBookmark(global::System.Collections.IEnumerator e) => e.Current;
	}
	internal sealed class AssistantAttribute
	{
		internal static int SortBookmark(global::TeltaZo.AutoFieldsControl c) => c.hRow;
	}
	internal sealed class AssistantEditor
	{
		internal static bool SortBookmark(global::System.Type type) => type.IsEnum;
	}
	internal sealed class BookmarkService
	{
		/// <summary>
		/// Does the same as DiskLoader.SortBookmark.
		/// </summary>
		internal static bool SortBookmark<K, V>(global::System.Collections.Generic.Dictionary<K, V> d, K key) => d.ContainsKey(key);
	}
	internal sealed class BuilderInfo
	{
		internal static global::DevExpress.Utils.TextOptions SortBookmark(global::DevExpress.Utils.AppearanceObject a) => a.TextOptions;
	}
	internal sealed class BuilderScope
	{
		/// <summary>
		/// Example: Min(7, 3) is 3.
		/// </summary>
		internal static int SortBookmark(int a, int b) => global::System.Math.Min(a, b);
	}
	internal sealed class ClientOptions
	{
		internal static void SortBookmark(global::DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit p, global::DevExpress.Utils.HorzAlignment value) => p.GlyphAlignment = value;
	}
	internal sealed class ClientSettings
	{
		/// <summary>
		/// Compares with the MemberInfo equality operator, not by name, so two lookups of the same
		/// member compare equal.
		/// </summary>
		internal static bool SortBookmark(global::System.Reflection.MemberInfo a, global::System.Reflection.MemberInfo b) => a == b;
	}
	internal sealed class ComponentConverter
	{
		/// <summary>
		/// Throws KeyNotFoundException when the key is absent, so callers check first with
		/// BookmarkService or DiskLoader.
		/// </summary>
		internal static V SortBookmark<K, V>(global::System.Collections.Generic.Dictionary<K, V> d, K key) => d[key];
	}
	internal sealed class ComponentScope
	{
		internal static global::DevExpress.XtraEditors.Controls.ImageComboBoxItem SortBookmark() => new global::DevExpress.XtraEditors.Controls.ImageComboBoxItem();
	}
	internal sealed class ConditionToken
	{
		internal static global::DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox ClosePlugin(global::DevExpress.XtraEditors.ImageComboBoxEdit e) => e.Properties;
	}
	internal sealed class ConnectionHelper
	{
		internal static global::DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit SortBookmark(global::DevExpress.XtraEditors.CheckEdit e) => e.Properties;
	}
	internal sealed class ContextSite
	{
		/// <summary>
		/// Null parts become empty strings; the result is never null.
		/// </summary>
		internal static string SortBookmark(string a, string b, string c, string d) => string.Concat(a, b, c, d);
	}
	internal sealed class ContextStack
	{
		internal static void SortBookmark(global::System.Windows.Forms.Control c, string text) => c.Text = text;
	}
	internal sealed class ContextToken
	{
		internal static void SortBookmark(global::DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit p, int value) => p.RadioGroupIndex = value;
	}
	internal sealed class ControlAttribute
	{
		/// <summary>
		/// Returns false once the sequence is exhausted, and Current must not be read after that.
		/// </summary>
		internal static bool SortBookmark(global::System.Collections.IEnumerator e) => e.MoveNext();
	}
	internal sealed class ControlConverter
	{
		/// <summary>
		/// There are two overloads because BaseStyleControl and BaseEdit each declare their own
		/// AllowHtmlTextInToolTip.
		/// </summary>
		internal static void SortBookmark(global::DevExpress.XtraEditors.BaseStyleControl c, global::DevExpress.Utils.DefaultBoolean value) => c.AllowHtmlTextInToolTip = value;
		internal static void SortBookmark(global::DevExpress.XtraEditors.BaseEdit e, global::DevExpress.Utils.DefaultBoolean value) => e.AllowHtmlTextInToolTip = value;
	}
	internal sealed class ControlSite
	{
		internal static bool SortBookmark(global::System.Collections.Generic.HashSet<string> set, string item) => set.Contains(item);
	}
	internal sealed class DatabaseTree
	{
		internal static void SortBookmark(global::DevExpress.XtraEditors.Controls.ImageComboBoxItem item, string description) => item.Description = description;
	}
	internal sealed class DeviceList
	{
		internal static global::DevExpress.Utils.HorzAlignment SortBookmark(global::System.Drawing.StringAlignment alignment) => global::TeltaZo.DevExpressUti.ToHorzAlignment(alignment);
	}
	internal sealed class DialogManager
	{
		internal static global::System.Collections.IEnumerator SortBookmark(global::System.Array array) => array.GetEnumerator();
	}
	internal sealed class PcitureOptions
	{
		/// <summary>
		/// Values come back sorted by their unsigned numeric value, not by declaration order.
		/// Aliases that share a value all appear.
		/// </summary>
		internal static global::System.Array SortBookmark(global::System.Type enumType) => global::System.Enum.GetValues(enumType);
	}
	internal sealed class DialogStream
	{
		/// <summary>
		/// Always null, like every nextColor field that has no initializer.
		/// </summary>
		internal static readonly string nextColor;
	}
	internal sealed class DirectoryAttribute
	{
		/// <summary>
		/// Because the parameter is by ref, the caller's nullable is read in place.
		/// </summary>
		internal static bool SortBookmark(ref int? value) => value.HasValue;
	}
	internal sealed class DirectoryOptions
	{
		internal static void SortBookmark(global::System.Windows.Forms.Control c, global::System.Drawing.Point location) => c.Location = location;
	}
	internal sealed class DirectorySite
	{
		internal static global::System.Drawing.Color SortBookmark() => global::System.Drawing.Color.Transparent;
	}
	internal sealed class EditorSettings
	{
		internal static void SortBookmark(global::DevExpress.Utils.AppearanceObject a, global::System.Drawing.Color color) => a.BackColor = color;
	}
	internal sealed class DiskLoader
	{
		internal static bool SortBookmark<K, V>(global::System.Collections.Generic.Dictionary<K, V> d, K key) => d.ContainsKey(key);
	}
	internal sealed class PackageProvider
	{
		internal static V SortBookmark<K, V>(global::System.Collections.Generic.Dictionary<K, V> d, K key) => d[key];
	}
	internal sealed class DomainLoader
	{
		/// <summary>
		/// Raises the event by calling the handler directly. A null handler throws here, so callers
		/// check for subscribers first.
		/// </summary>
		internal static void SortBookmark(global::TeltaZo.AutoFieldsControl.OnPopulateSelectEvent handler, object sender, global::TeltaZo.AutoFieldsControl.OnPopulateSelectArgs e) => handler(sender, e);
	}
	internal sealed class DomainQueue
	{
		internal static bool SortBookmark(global::TeltaZo.AutoFieldsControl.DataDefinitionAttribute d) => d.beginRow;
	}
	internal sealed class DriveLoader
	{
		internal static void SortBookmark(global::DevExpress.XtraEditors.LabelControl l, bool value) => l.AutoEllipsis = value;
	}
	internal sealed class VectorDesigner
	{
		internal static void SortBookmark(global::DevExpress.XtraEditors.LabelControl l, bool value) => l.AllowHtmlString = value;
	}
	internal sealed class EditorResolver
	{
		/// <summary>
		/// Gives the position after the given number of cells. Zero or negative cells give 0, and
		/// counts past the end are clamped to the last entry. Example: with positions [10, 25, 40],
		/// cells 2 gives 25 and cells 5 gives 40. An empty list with cells above 0 reads index -1
		/// and throws.
		/// </summary>
		internal static int SortBookmark(global::System.Collections.Generic.List<int> positions, int cells) => cells <= 0 ? 0 : positions[global::System.Math.Min(cells, positions.Count) - 1];
	}
	internal sealed class BelleLio
	{
		internal static int SortBookmark<T>(global::System.Collections.Generic.List<T> list) => list.Count;
	}
	internal sealed class ProcessFactory
	{
		internal static void SortBookmark(global::DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit p, global::DevExpress.XtraEditors.Controls.TextEditStyles value) => p.TextEditStyle = value;
	}
	internal sealed class ProcessInfo
	{
		/// <summary>
		/// Reads the caller's nullable in place through ref and reports only whether it holds a
		/// value.
		/// </summary>
		internal static bool SortBookmark(ref double? value) => value.HasValue;
	}
	internal sealed class NodeCollection
	{
		internal static int GetDecimals(int decimals, double scale, bool canUseNegativeDecimals) => global::TeltaZo.MathUti.ScaleDecimals(decimals, scale, canUseNegativeDecimals);
	}
	internal sealed class NodeContext
	{
		internal static bool IsNull(int value) => global::TeltaZo.Defs.IsNull(value);
	}
	internal sealed class NodeSettings
	{
		internal static string Delocalize(string text, bool checkMaxLength, bool useJson, string prefixDefault) => global::TeltaZo.CultureUti.Delocalize(text, checkMaxLength, useJson, prefixDefault);
	}
	internal sealed class OptionsDictionary
	{
		internal static global::DevExpress.Utils.AppearanceObject SortBookmark(global::DevExpress.XtraEditors.BaseStyleControl c) => c.Appearance;
	}
	internal sealed class DialogToken
	{
		internal static global::DevExpress.Utils.AppearanceObject SortBookmark(global::DevExpress.XtraEditors.Repository.RepositoryItem p) => p.Appearance;
	}
	internal sealed class OptionsEventArgs
	{
		internal static int SortBookmark(global::DevExpress.XtraEditors.Controls.ComboBoxItemCollection items) => items.Count;
	}
	internal sealed class OutlineEventArgs
	{
		internal static global::DevExpress.XtraEditors.Controls.ComboBoxItemCollection SortBookmark(global::DevExpress.XtraEditors.Repository.RepositoryItemComboBox p) => p.Items;
	}
	internal sealed class XmlFileEditor
	{
		internal static void SortBookmark(global::DevExpress.XtraEditors.Controls.ComboBoxItemCollection items) => items.Clear();
	}
	internal sealed class PageDesigner
	{
		internal static int SortBookmark(global::DevExpress.XtraEditors.Controls.ComboBoxItemCollection items, object item) => items.Add(item);
	}
	internal sealed class TextFileScope
	{
		internal static void SortBookmark(global::DevExpress.XtraEditors.Controls.ComboBoxItemCollection items, int index, object item) => items.Insert(index, item);
	}
	internal sealed class OptionsStream
	{
		internal static global::TeltaZo.CheckEdit SortBookmark() => new global::TeltaZo.CheckEdit();
	}
	internal sealed class StreamInvoker
	{
		internal static global::DevExpress.XtraEditors.ImageComboBoxEdit SortBookmark() => new global::DevExpress.XtraEditors.ImageComboBoxEdit();
	}
	internal sealed class PcitureQueue
	{
		internal static global::DevExpress.XtraEditors.ComboBoxEdit SortBookmark() => new global::DevExpress.XtraEditors.ComboBoxEdit();
	}
	internal sealed class OutlineLayout
	{
		internal static void SortBookmark(global::DevExpress.Utils.TextOptions options, global::DevExpress.Utils.HorzAlignment value) => options.HAlignment = value;
	}
	internal sealed class PackageSet
	{
		internal static global::System.Type SortBookmark(global::System.Reflection.MemberInfo member) => global::TeltaZo.ReflectUti.FieldType(member);
	}
	internal sealed class PageHelper
	{
		/// <summary>
		/// Writes through ref, so the caller's variable gets the value.
		/// </summary>
		internal static void SortBookmark(ref int? target, int value) => target = value;
	}
	internal sealed class PaneLayout
	{
		internal static string SortBookmark(global::System.Windows.Forms.Control c) => c.Text;
	}
	internal sealed class PaneLoader
	{
		internal static global::TeltaZo.AutoFieldsControl.LabelPositionType SortBookmark(global::TeltaZo.AutoFieldsControl c) => c.LabelPosition;
	}
	internal sealed class PathQueue
	{
		/// <summary>
		/// The match is ordinal and case-sensitive. A null value throws ArgumentNullException.
		/// </summary>
		internal static bool SortBookmark(string text, string value) => text.Contains(value);
	}
	internal sealed class PcitureList
	{
		internal static void SortBookmark(global::System.Windows.Forms.Control c, object tag) => c.Tag = tag;
	}
	internal sealed class ProjectDesigner
	{
		internal static void SortBookmark(global::DevExpress.XtraEditors.BaseEdit e) => e.IsModified = false;
	}
	internal sealed class ProjectInfo
	{
		internal static void SortBookmark(global::DevExpress.XtraEditors.LabelControl l, global::DevExpress.XtraEditors.LineLocation value) => l.LineLocation = value;
	}
	internal sealed class XmlFileQueue
	{
		internal static void SortBookmark(global::DevExpress.XtraEditors.LabelControl l, global::DevExpress.XtraEditors.LabelLineOrientation value) => l.LineOrientation = value;
	}
	internal sealed class StreamSet
	{
		internal static void SortBookmark(global::DevExpress.XtraEditors.LabelControl l, bool value) => l.LineVisible = value;
	}
	internal sealed class StubTable
	{
		internal static void SortBookmark(global::DevExpress.XtraEditors.LabelControl l, global::DevExpress.XtraEditors.LabelAutoSizeMode value) => l.AutoSizeMode = value;
	}
	internal sealed class ResourceSet
	{
		internal static readonly object nextColor;
	}
	internal sealed class SelectionContext
	{
		internal static bool SortBookmark(global::System.Type a, global::System.Type b) => a == b;
	}
	internal sealed class ServerHelper
	{
		/// <summary>
		/// Every call adds one more subscription, so calling it twice for the same control makes
		/// the handler run twice per key press.
		/// </summary>
		internal static void SortBookmark(global::System.Windows.Forms.Control c, global::System.Windows.Forms.KeyEventHandler handler) => c.KeyDown += handler;
	}
	internal sealed class SolutionTable
	{
		internal static string SortBookmark(global::System.Enum value) => global::TeltaZo.ReflectUti.EnumToText(value);
	}
	internal sealed class TextFileInvoker
	{
		internal static global::TeltaZo.AutoFieldsControl.OnPopulateSelectArgs SortBookmark() => new global::TeltaZo.AutoFieldsControl.OnPopulateSelectArgs();
	}
	internal sealed class TextFileSite
	{
		/// <summary>
		/// A decimal can carry more significant digits than a double holds, so large or very
		/// precise values are rounded.
		/// </summary>
		internal static double SortBookmark(decimal value) => (double)value;
	}
	internal sealed class ToolbarLayout
	{
		internal static readonly global::DevExpress.XtraEditors.GroupControl nextColor;
	}
	internal sealed class ToolboxSite
	{
		internal static object SortBookmark(object value, object unitType, global::System.Collections.Generic.Dictionary<object, double> unitFactors, bool invert) => global::TeltaZo.MathUti.ScaleValue(value, unitType, unitFactors, invert);
	}
	internal sealed class VectorAttribute
	{
		internal static global::TeltaZo.AutoFieldsControl.CustomControl Create(global::TeltaZo.AutoFieldsControl.CustomControlDefinition definition, object o, int size, global::System.Collections.Generic.Dictionary<string, string> attributes, string prefixDefault) => definition.Create(o, size, attributes, prefixDefault);
	}
	internal sealed class VectorScope
	{
		internal static global::System.Drawing.Size ClosePlugin(global::System.Windows.Forms.Control c) => c.ClientSize;
	}
	internal sealed class View
	{
		/// <summary>
		/// Adds a subscription on every call; repeated calls make the handler run several times.
		/// </summary>
		internal static void SortBookmark(global::System.Windows.Forms.Control c, global::System.EventHandler handler) => c.Validated += handler;
	}
	internal sealed class WindowQueue
	{
		internal static void SortBookmark(global::DevExpress.XtraEditors.Repository.RepositoryItem p, string text) => p.NullText = text;
	}
	internal sealed class WindowSettings
	{
		/// <summary>
		/// Adds a subscription on every call, as View.SortBookmark does for Validated.
		/// </summary>
		internal static void SortBookmark(global::System.Windows.Forms.Control c, global::System.EventHandler handler) => c.GotFocus += handler;
	}
	internal sealed class AssistantDictionary
	{
		internal static global::DevExpress.Skins.Skin SortBookmark(global::DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel) => global::DevExpress.Skins.CommonSkins.GetSkin(lookAndFeel);
	}
	internal sealed class AssemblyScope
	{
		internal static global::System.Drawing.Graphics SortBookmark(global::DevExpress.XtraTreeList.CustomDrawNodeCellEventArgs e) => e.Graphics;
	}
	internal sealed class DeviceConverter
	{
		/// <summary>
		/// Rectangle.Round rounds each coordinate of the float clip bounds to the nearest integer.
		/// </summary>
		internal static global::System.Drawing.Rectangle SortBookmark(global::DevExpress.XtraTreeList.CustomDrawNodeCellEventArgs e) => global::System.Drawing.Rectangle.Round(e.Graphics.ClipBounds);
	}
	internal sealed class OptionsContext
	{
		/// <summary>
		/// GraphicsCache is disposable, and the caller owns the returned instance.
		/// </summary>
		internal static global::DevExpress.Utils.Drawing.GraphicsCache SortBookmark(global::System.Drawing.Graphics g) => new global::DevExpress.Utils.Drawing.GraphicsCache(g);
	}
	internal sealed class PcitureDictionary
	{
		/// <summary>
		/// Fills only the overlap of bounds and clip. With no overlap the intersection is
		/// Rectangle.Empty and nothing is painted.
		/// </summary>
		internal static void SortBookmark(global::DevExpress.Utils.Drawing.GraphicsCache cache, global::System.Drawing.Rectangle bounds, global::System.Drawing.Brush brush, global::System.Drawing.Rectangle clip) => cache.Graphics.FillRectangle(brush, global::System.Drawing.Rectangle.Intersect(bounds, clip));
	}
	internal sealed class SolutionDictionary
	{
		internal static global::DevExpress.Utils.AppearanceObject SortBookmark(global::DevExpress.XtraTreeList.CustomDrawNodeCellEventArgs e) => e.Appearance;
	}
	internal sealed class DomainLayout
	{
		internal static void SortBookmark(global::DevExpress.Utils.AppearanceObject a, global::System.Drawing.Color color) => a.BorderColor = color;
	}
	internal sealed class WindowManager
	{
		/// <summary>
		/// Builds a new Font that the caller must dispose; the source font is left unchanged.
		/// </summary>
		internal static global::System.Drawing.Font SortBookmark(global::System.Drawing.Font font, global::System.Drawing.FontStyle style) => new global::System.Drawing.Font(font, style);
	}
	internal sealed class ConfigStack
	{
		internal static void SortBookmark(global::DevExpress.Utils.AppearanceObject a, global::System.Drawing.Font font) => a.Font = font;
	}
	internal sealed class StoreType
	{
		internal static global::System.Drawing.Color SortBookmark(global::DevExpress.XtraTreeList.TreeList t) => t.ForeColor;
	}
	internal sealed class OptionsInvoker
	{
		/// <summary>
		/// The caller owns and disposes the returned brush.
		/// </summary>
		internal static global::System.Drawing.Brush SortBookmark(global::System.Drawing.Color color) => new global::System.Drawing.SolidBrush(color);
	}
	internal sealed class DriveDesigner
	{
		/// <summary>
		/// Always draws the display text of column 0 of the node, whichever cell is being drawn,
		/// clipped to that cell's bounds.
		/// </summary>
		internal static void SortBookmark(global::System.Drawing.Brush brush, global::DevExpress.XtraTreeList.CustomDrawNodeCellEventArgs e) => e.Graphics.DrawString(e.Node.GetDisplayText(0), e.Appearance.Font, brush, e.Bounds);
	}
	internal sealed class EditorManager
	{
		/// <summary>
		/// The caller owns and disposes the returned pen.
		/// </summary>
		internal static global::System.Drawing.Pen SortBookmark(global::System.Drawing.Color color, float width) => new global::System.Drawing.Pen(color, width);
	}
	internal sealed class BuilderSet
	{
		internal static global::System.Drawing.Color SortBookmark() => global::System.Drawing.SystemColors.GrayText;
	}
}
