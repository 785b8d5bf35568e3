/*
 * Declares sealed internal holder types whose static readonly self-typed fields are never
 * assigned. Three one-line helpers sit among them: one sets the indent string of XML writer
 * settings, one enables or disables a WinForms control, and one sets HTML drawing on a DevExpress
 * check-edit repository item. Each helper changes the object passed in and returns nothing. The
 * types share no state and need no call order.
 */
using BaseLibNet2020;

namespace BaseLibNet2020
{
    /// <summary>
    /// Sealed holder with one static field; the readonly fields in this file are never assigned and
    /// stay null.
    /// </summary>
    internal sealed class Line
    {
        internal static readonly Line nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class LineAttribute
    {
        internal static readonly LineAttribute nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class LineCollection
    {
        protected internal static readonly LineCollection nextColor;
        /// <summary>
        /// IndentChars takes effect only when the same settings also have Indent set to true, so
        /// setting it alone leaves output unindented; with Indent on, a value of two spaces indents
        /// each nesting level by two spaces. A null value throws ArgumentNullException.
        /// </summary>
        internal static void SortBookmark(global::System.Xml.XmlWriterSettings settings, string value) => settings.IndentChars = value;
    }
}
namespace BaseLibNet2020
{
    internal sealed class LineContext
    {
        /// <summary>
        /// Its internal field is reachable from anywhere in the assembly but holds no instance.
        /// </summary>
        internal static readonly LineContext nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class LineConverter
    {
        protected internal static readonly LineConverter nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class LineDesigner
    {
        internal static readonly LineDesigner nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class LineDictionary
    {
        protected internal static readonly LineDictionary nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class LineEditor
    {
        internal static readonly LineEditor nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class LineEventArgs
    {
        protected internal static readonly LineEventArgs nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class LineFactory
    {
        internal static readonly LineFactory nextColor;
    }
}
namespace BaseLibNet2020
{
    /// <summary>
    /// Has no behaviour, like its neighbours; the field reads null, and the sealed class admits no
    /// subclass.
    /// </summary>
    internal sealed class LineHelper
    {
        internal static readonly LineHelper nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class LineInfo
    {
        internal static readonly LineInfo nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class LineList
    {
        protected internal static readonly LineList nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class LineManager
    {
        protected internal static readonly LineManager nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class LineOptions
    {
        protected internal static readonly LineOptions nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class LineQueue
    {
        protected internal static readonly LineQueue nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class LineScope
    {
        protected internal static readonly LineScope nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class LineSerializer
    {
        protected internal static readonly LineSerializer nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class LineService
    {
        internal static readonly LineService nextColor;
    }
}
namespace BaseLibNet2020
{
    /// <summary>
    /// Both fields are readonly without initializers, so both are always null.
    /// </summary>
    internal sealed class LineSet
    {
        /// <summary>
        /// Writes Enabled on the control. Disabling a container also makes its child controls
        /// report Enabled as false; enabling it again restores them unless a child was disabled
        /// itself.
        /// </summary>
        internal static void SetEnabled(global::System.Windows.Forms.Control c, bool enabled) => c.Enabled = enabled;
        internal static readonly LineSet nextColor;
        protected internal static readonly LineSet currentCategory;
    }
}
namespace BaseLibNet2020
{
    internal sealed class LineSettings
    {
        protected internal static readonly LineSettings nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class LineSite
    {
        /// <summary>
        /// DefaultBoolean.Default leaves HTML drawing to the item's default behaviour, while True
        /// or False forces it on or off; a null item throws NullReferenceException.
        /// </summary>
        internal static void SortBookmark(global::DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit p, global::DevExpress.Utils.DefaultBoolean value) => p.AllowHtmlDraw = value;
        protected internal static readonly LineSite nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class LineStack
    {
        protected internal static readonly LineStack nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class LineTable
    {
        internal static readonly LineTable nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class LineToken
    {
        protected internal static readonly LineToken nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class LineTree
    {
        protected internal static readonly LineTree nextColor;
    }
}
namespace BaseLibNet2020
{
    internal sealed class LineType
    {
        /// <summary>
        /// This holder closes the file with the same shape; reading its field gives null.
        /// </summary>
        internal static readonly LineType nextColor;
    }
}
