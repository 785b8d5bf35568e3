// Stand-in for DevExpress.Utils (DevExpress WinForms suite): appearance objects hold their values;
// labels and editors apply font, colours and alignment through them.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }
    public enum HorzAlignment { Default, Near, Center, Far }
    public enum VertAlignment { Default, Top, Center, Bottom }
    public enum WordWrap { Default, Wrap, NoWrap }
    public enum FormatType { None, Numeric, DateTime, Custom }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
        public VertAlignment VAlignment { get; set; }
        public WordWrap WordWrap { get; set; }
    }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseFont { get; set; }
        public bool UseTextOptions { get; set; }
    }

    public class AppearanceObject
    {
        Color backColor, foreColor;
        Font font;
        public event EventHandler Changed;
        public AppearanceObject() { TextOptions = new TextOptions(); Options = new AppearanceOptions(); }
        public TextOptions TextOptions { get; private set; }
        public AppearanceOptions Options { get; private set; }
        public Color BackColor { get { return backColor; } set { backColor = value; Options.UseBackColor = true; Changed?.Invoke(this, EventArgs.Empty); } }
        public Color ForeColor { get { return foreColor; } set { foreColor = value; Options.UseForeColor = true; Changed?.Invoke(this, EventArgs.Empty); } }
        /// <summary>
        /// In this stub, setting BorderColor or TextOptions raises no Changed event and sets no Use
        /// flag. DevExpress sets UseBorderColor and UseTextOptions and notifies.
        /// </summary>
        public Color BorderColor { get; set; }
        public Font Font { get { return font ?? Control.DefaultFont; } set { font = value; Options.UseFont = value != null; Changed?.Invoke(this, EventArgs.Empty); } }

        public SizeF CalcTextSize(Drawing.GraphicsCache cache, string text, int width)
        {
            TextFormatFlags flags = TextOptions.WordWrap == WordWrap.Wrap ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine;
            return TextRenderer.MeasureText(cache.Graphics, text ?? string.Empty, Font, new Size(width, int.MaxValue), flags);
        }

        internal ContentAlignment Alignment
        {
            get
            {
                int h = TextOptions.HAlignment == HorzAlignment.Center ? 1 : TextOptions.HAlignment == HorzAlignment.Far ? 2 : 0;
                int v = TextOptions.VAlignment == VertAlignment.Center ? 1 : TextOptions.VAlignment == VertAlignment.Bottom ? 2 : 0;
                return (ContentAlignment)(1 << (v * 4 + h));
            }
        }

        /// <summary>Copies the used values onto a Windows Forms control.</summary>
        internal void ApplyTo(Control c)
        {
            if (Options.UseBackColor) c.BackColor = backColor;
            if (Options.UseForeColor) c.ForeColor = foreColor;
            if (Options.UseFont && font != null) c.Font = font;
        }
    }

    public delegate void LayoutAllowEventHandler(object sender, LayoutAllowEventArgs e);
    public class LayoutAllowEventArgs : EventArgs
    {
        public LayoutAllowEventArgs(string previousVersion) { PreviousVersion = previousVersion; Allow = true; }
        public string PreviousVersion { get; private set; }
        public bool Allow { get; set; }
    }
    public delegate void LayoutUpgradeEventHandler(object sender, LayoutUpgradeEventArgs e);
    public class LayoutUpgradeEventArgs : EventArgs
    {
        public LayoutUpgradeEventArgs(string previousVersion) { PreviousVersion = previousVersion; }
        public string PreviousVersion { get; private set; }
    }
}

namespace DevExpress.Utils.DPI
{
    public class ScaleHelper { }
}

namespace DevExpress.Utils.Text.Internal
{
    public class StringBlock
    {
        public string Text;
        public Rectangle Bounds;
    }
}
