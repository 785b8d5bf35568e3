// One-line proxy targets of the obfuscated call sites that name no existing class:
// each is the cast, typeof, array creation, member access or call evident from its call sites.
namespace BaseLibNet2020
{
	/// <summary>
	/// Name is the designer-assigned name and may be empty for controls created in code.
	/// </summary>
	internal sealed class ReferenceService
	{
		internal static string ControlName(global::System.Windows.Forms.Control c) => c.Name;
	}
	internal sealed class EmulatorHelper
	{
		internal static object SortBookmark(global::DevExpress.XtraEditors.BaseEdit e) => e.EditValue;
	}
	internal sealed class PaneInfo
	{
		internal static void SortBookmark(global::DevExpress.XtraEditors.BaseEdit e, object value) => e.EditValue = value;
	}
	internal sealed class ServerEditor
	{
		internal static int SortBookmark(global::DevExpress.XtraEditors.Repository.RepositoryItemTextEdit p) => p.MaxLength;
	}
	internal sealed class StubCollection
	{
		internal static void SortBookmark(global::DevExpress.XtraEditors.Repository.RepositoryItemTextEdit p, int value) => p.MaxLength = value;
	}
	internal sealed class DomainEditor
	{
		internal static global::DevExpress.XtraEditors.Repository.RepositoryItemDateEdit SortBookmark(global::DevExpress.XtraEditors.DateEdit e) => e.Properties;
	}
	internal sealed class DatabaseStack
	{
		internal static global::DevExpress.XtraEditors.Repository.RepositoryItemTextEdit SortBookmark(global::DevExpress.XtraEditors.TextEdit e) => e.Properties;
	}
	internal sealed class StoreToken
	{
		internal static bool SortBookmark(global::DevExpress.XtraEditors.Repository.RepositoryItem p) => p.ReadOnly;
	}
	internal sealed class ToolboxList
	{
		/// <summary>
		/// True for both null and "", so callers cannot tell those two cases apart here.
		/// </summary>
		internal static bool SortBookmark(string s) => string.IsNullOrEmpty(s);
	}
	internal sealed class ConnectionContext
	{
		internal static string SortBookmark(global::TeltaZo.DateEdit e) => e.fieldDefinition;
	}
	internal sealed class BookmarkOptions
	{
		/// <summary>
		/// Throws KeyNotFoundException for an unknown key.
		/// </summary>
		internal static global::TeltaZo.Fields.IDefinition SortBookmark(global::System.Collections.Generic.Dictionary<string, global::TeltaZo.Fields.IDefinition> d, string key) => d[key];
	}
	internal sealed class SymbolQueue
	{
		internal static void SortBookmark(global::DevExpress.XtraEditors.BaseStyleControl c, string toolTip) => c.ToolTip = toolTip;
		internal static void SortBookmark(global::DevExpress.XtraEditors.BaseEdit e, string toolTip) => e.ToolTip = toolTip;
	}
	internal sealed class ServerConverter
	{
		internal static string SortBookmark(global::TeltaZo.Fields.IDefinition d) => d.tooltip;
	}
	internal sealed class VectorConverter
	{
		/// <summary>
		/// Removes the last occurrence of b from a's invocation list. When nothing remains the
		/// result is null. If b is absent, a is returned unchanged.
		/// </summary>
		internal static global::System.Delegate SortBookmark(global::System.Delegate a, global::System.Delegate b) => global::System.Delegate.Remove(a, b);
	}
	internal sealed class CommandOptions
	{
		/// <summary>
		/// Reads the flag from the editor's own Properties, unlike StoreToken, which takes a
		/// repository item.
		/// </summary>
		internal static bool SortBookmark(global::DevExpress.XtraEditors.TextEdit e) => e.Properties.ReadOnly;
	}
	internal sealed class PathCollection
	{
		internal static void SortBookmark(global::DevExpress.XtraEditors.Repository.RepositoryItem p, bool value) => p.AutoHeight = value;
	}
	internal sealed class BookmarkStack
	{
		internal static bool SortBookmark(global::System.Drawing.Color c) => global::TeltaZo.Defs.IsNull(c);
	}
	internal sealed class WindowCollection
	{
		/// <summary>
		/// Gives null for any value that is not a boxed Color, including null itself.
		/// </summary>
		internal static global::System.Drawing.Color? SortBookmark(object value) => value as global::System.Drawing.Color?;
	}
	internal sealed class ProcessLoader
	{
		internal static void SortBookmark(global::System.Windows.Forms.Form f, global::System.Drawing.Size size) => f.Size = size;
	}
	internal sealed class TextFileProvider
	{
		internal static void SortBookmark(global::System.Windows.Forms.Form f) => f.Show();
	}
	internal sealed class StubType
	{
		/// <summary>
		/// After Dispose the form cannot be shown again.
		/// </summary>
		internal static void SortBookmark(global::System.Windows.Forms.Form f) => f.Dispose();
	}
	internal sealed class DockingPaneContext
	{
		/// <summary>
		/// Application.Idle is a static event, so the handler and its target stay referenced until
		/// they are removed with -=.
		/// </summary>
		internal static void SortBookmark(global::System.EventHandler onIdle) => global::System.Windows.Forms.Application.Idle += onIdle;
	}
	internal sealed class RegistryFactory
	{
		internal static void SortBookmark(global::TeltaZo.Forms.FormBase f) => f.OnIdle();
	}
	internal sealed class TreeNodeConverter
	{
		internal static void SortBookmark(global::TeltaZo.Forms.RibbonFormBase f) => f.OnIdle();
	}
	internal sealed class SymbolResolver
	{
		internal static void SortBookmark(global::DevExpress.Skins.SkinElement skinElement, global::System.Drawing.Font font, string text, global::System.Drawing.Rectangle rectangle, global::System.Drawing.StringAlignment alignment, global::System.Windows.Forms.Padding padding, global::System.Windows.Forms.PaintEventArgs e) => global::TeltaZo.DevExpressUti.FillGroup(skinElement, font, text, rectangle, alignment, padding, e);
	}
	internal sealed class SolutionInvoker
	{
		/// <summary>
		/// True only while a designer is hosting the code, as reported by LicenseManager.
		/// </summary>
		internal static bool SortBookmark() => global::System.ComponentModel.LicenseManager.UsageMode == global::System.ComponentModel.LicenseUsageMode.Designtime;
	}
	internal sealed class DeploymentList
	{
		/// <summary>
		/// FirstChild and NextSibling return null at the end, which ends any loop over siblings.
		/// </summary>
		internal static global::System.Xml.XmlNode SortBookmark(global::System.Xml.XmlNode node) => node.FirstChild;
	}
	internal sealed class SolutionEditor
	{
		internal static global::System.Xml.XmlNode SortBookmark(global::System.Xml.XmlNode node) => node.NextSibling;
	}
	internal sealed class WindowAttribute
	{
		internal static string SortBookmark(global::System.Xml.XmlNode node) => node.Name;
	}
	internal sealed class PcitureAttribute
	{
		internal static global::System.Xml.XmlNodeList SortBookmark(global::System.Xml.XmlNode node) => node.ChildNodes;
	}
	internal sealed class DeviceInvoker
	{
		/// <summary>
		/// Attributes is null for nodes that are not elements.
		/// </summary>
		internal static global::System.Xml.XmlAttributeCollection SortBookmark(global::System.Xml.XmlNode node) => node.Attributes;
	}
	internal sealed class ProcessLayout
	{
		internal static string SortBookmark(global::System.Xml.XmlAttribute attribute) => attribute.Value;
	}
	internal sealed class SymbolDictionary
	{
		/// <summary>
		/// Matching is case-sensitive; an unknown name throws ArgumentException.
		/// </summary>
		internal static object SortBookmark(global::System.Type enumType, string value) => global::System.Enum.Parse(enumType, value);
	}
	internal sealed class CommandQueue
	{
		internal static void SortBookmark(global::System.Windows.Forms.Form form, global::System.Windows.Forms.FormWindowState state) => form.WindowState = state;
	}
	internal sealed class BookmarkHelper
	{
		/// <summary>
		/// Throws FormatException for non-numeric text and OverflowException outside the Int32
		/// range.
		/// </summary>
		internal static int SortBookmark(string s) => int.Parse(s);
	}
	internal sealed class AssemblyList
	{
		internal static void SortBookmark(global::System.Windows.Forms.Control c, int left) => c.Left = left;
	}
	internal sealed class AssistantToken
	{
		internal static void SortBookmark(global::System.Windows.Forms.Control c, int top) => c.Top = top;
	}
	internal sealed class TreeNodeCollection
	{
		internal static void ClosePlugin(global::System.Windows.Forms.Control c, int width) => c.Width = width;
	}
	internal sealed class TreeNodeLayout
	{
		internal static void SortBookmark(global::System.Windows.Forms.Control c, int height) => c.Height = height;
	}
	internal sealed class ProcessSite
	{
		internal static int SortBookmark(global::System.Windows.Forms.Control c) => c.Left;
	}
	internal sealed class ConditionLayout
	{
		internal static int ClosePlugin(global::System.Windows.Forms.Control c) => c.Width;
	}
	internal sealed class ServerTree
	{
		internal static int SortBookmark(global::System.Windows.Forms.Control c) => c.Height;
	}
	internal sealed class SolutionDesigner
	{
		internal static global::System.Text.StringBuilder SortBookmark() => new global::System.Text.StringBuilder();
	}
	internal sealed class DiskHelper
	{
		internal static global::System.Xml.XmlWriterSettings SortBookmark() => new global::System.Xml.XmlWriterSettings();
	}
	internal sealed class OptionsSettings
	{
		internal static void SortBookmark(global::System.Xml.XmlWriterSettings settings, bool value) => settings.Indent = value;
	}
	internal sealed class DatabaseConverter
	{
		internal static void SortBookmark(global::System.Xml.XmlWriterSettings settings, string value) => settings.NewLineChars = value;
	}
	internal sealed class OptionsFactory
	{
		internal static void SortBookmark(global::System.Xml.XmlWriterSettings settings, bool value) => settings.OmitXmlDeclaration = value;
	}
	internal sealed class SolutionResolver
	{
		/// <summary>
		/// The StringBuilder holds the complete output only after the writer is flushed or
		/// disposed.
		/// </summary>
		internal static global::System.Xml.XmlWriter SortBookmark(global::System.Text.StringBuilder output, global::System.Xml.XmlWriterSettings settings) => global::System.Xml.XmlWriter.Create(output, settings);
	}
	internal sealed class ConfigInvoker
	{
		internal static void SortBookmark(global::System.Xml.XmlWriter writer, string name) => writer.WriteStartElement(name);
	}
	internal sealed class ProcessStack
	{
		internal static void SortBookmark(global::System.Xml.XmlWriter writer, string name, string value) => writer.WriteAttributeString(name, value);
	}
	internal sealed class DockingPaneToken
	{
		internal static void SortBookmark(global::System.Xml.XmlWriter writer) => writer.WriteEndElement();
	}
	internal sealed class AssemblyCollection
	{
		/// <summary>
		/// The value is formatted with the current culture.
		/// </summary>
		internal static string SortBookmark(ref int value) => value.ToString();
	}
	internal sealed class PaneSerializer
	{
		internal static int SortBookmark(global::TeltaZo.Forms.IFormBase form) => form.Version;
	}
	internal sealed class AssemblyService
	{
		internal static bool SortBookmark(global::TeltaZo.Forms.IFormBase form) => form.MustSavePosition;
	}
	internal sealed class TreeNodeSerializer
	{
		internal static global::System.Windows.Forms.FormWindowState SortBookmark(global::System.Windows.Forms.Form form) => form.WindowState;
	}
}
