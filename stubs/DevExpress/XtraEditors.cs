// Stand-in for DevExpress.XtraEditors (DevExpress WinForms suite): containers, labels, buttons and
// forms derive from the matching Windows Forms control; each editor hosts the Windows Forms control
// that does the editing (TextBox, NumericUpDown, CheckBox, DateTimePicker, ComboBox) and keeps
// EditValue in step with it.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors
{
    public enum LabelAutoSizeMode { Default, None, Horizontal, Vertical }
    public enum LineLocation { Default, Top, Center, Bottom, Left, Right }
    public enum LabelLineOrientation { Default, Horizontal, Vertical }
    public enum ImageAlignToText { None, LeftTop, LeftCenter, LeftBottom, RightTop, RightCenter, RightBottom, TopLeft, TopCenter, TopRight, BottomLeft, BottomCenter, BottomRight }
    public enum PaintStyles { Default, Light }

    internal static class Borders
    {
        internal static BorderStyle ToWinForms(BorderStyles b)
        {
            switch (b)
            {
                case BorderStyles.NoBorder: return BorderStyle.None;
                case BorderStyles.Style3D: return BorderStyle.Fixed3D;
                default: return BorderStyle.FixedSingle;
            }
        }
    }

    public class XtraForm : Form
    {
        public XtraForm() { Appearance = new AppearanceObject(); Appearance.Changed += delegate { Appearance.ApplyTo(this); }; LookAndFeel = new UserLookAndFeel(); }
        public AppearanceObject Appearance { get; private set; }
        public UserLookAndFeel LookAndFeel { get; private set; }
    }

    public class XtraUserControl : UserControl
    {
        public XtraUserControl() { LookAndFeel = new UserLookAndFeel(); }
        public UserLookAndFeel LookAndFeel { get; private set; }
    }

    /// <summary>A Panel with the suite's border styles, appearance and initialization protocol.</summary>
    public class PanelControl : Panel, ISupportInitialize
    {
        BorderStyles borderStyle = BorderStyles.Default;
        bool loaded;
        public PanelControl()
        {
            Appearance = new AppearanceObject();
            Appearance.Changed += delegate { Appearance.ApplyTo(this); };
            LookAndFeel = new UserLookAndFeel();
            base.BorderStyle = Borders.ToWinForms(DefaultBorderStyle);
        }
        public AppearanceObject Appearance { get; private set; }
        public UserLookAndFeel LookAndFeel { get; private set; }
        protected virtual BorderStyles DefaultBorderStyle { get { return BorderStyles.Default; } }
        public new BorderStyles BorderStyle
        {
            get { return borderStyle == BorderStyles.Default ? DefaultBorderStyle : borderStyle; }
            set { borderStyle = value; base.BorderStyle = Borders.ToWinForms(BorderStyle); }
        }
        public virtual void BeginInit() { }
        public virtual void EndInit() { }
        /// <summary>Raised before the caption is painted; a derived panel may draw it itself.</summary>
        protected virtual void RaiseCustomDrawCaption(GroupCaptionCustomDrawEventArgs e) { }
        /// <summary>Called once, when the panel is first created on screen.</summary>
        protected virtual void OnLoaded() { }
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if (loaded) return;
            loaded = true;
            OnLoaded();
        }
    }

    public class GroupCaptionCustomDrawEventArgs : EventArgs
    {
        public GroupCaptionCustomDrawEventArgs(Graphics graphics, Rectangle bounds, string caption) { Graphics = graphics; Bounds = bounds; Caption = caption; }
        public Graphics Graphics { get; private set; }
        public Rectangle Bounds { get; private set; }
        public string Caption { get; private set; }
        public bool Handled { get; set; }
    }

    public class GroupControl : PanelControl
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (string.IsNullOrEmpty(Text)) return;
            GroupCaptionCustomDrawEventArgs c = new GroupCaptionCustomDrawEventArgs(e.Graphics, new Rectangle(0, 0, Width, Font.Height + 4), Text);
            RaiseCustomDrawCaption(c);
            if (!c.Handled) TextRenderer.DrawText(e.Graphics, Text, Font, new Point(4, 2), ForeColor);
        }
    }

    /// <summary>Base of the suite's styled controls; the label stands on a Windows Forms Label.</summary>
    public class BaseStyleControl : Label
    {
        BaseStyleControlViewInfo viewInfo;
        public BaseStyleControl()
        {
            Appearance = new AppearanceObject();
            Appearance.Changed += delegate { OnAppearanceChanged(); };
            LookAndFeel = new UserLookAndFeel();
        }
        public AppearanceObject Appearance { get; private set; }
        public UserLookAndFeel LookAndFeel { get; private set; }
        /// <summary>
        /// Stored only: no tooltip is shown in this stub, while the DevExpress control shows this
        /// text when the pointer rests on it.
        /// </summary>
        public string ToolTip { get; set; }
        public DefaultBoolean AllowHtmlTextInToolTip { get; set; }
        protected virtual BaseStyleControlViewInfo CreateViewInfo() { return new BaseStyleControlViewInfo(this); }
        protected internal BaseStyleControlViewInfo ViewInfo { get { return viewInfo ?? (viewInfo = CreateViewInfo()); } }
        protected virtual void OnAppearanceChanged()
        {
            Appearance.ApplyTo(this);
            TextAlign = Appearance.Alignment;
        }
    }

    public class LabelControl : BaseStyleControl
    {
        LabelAutoSizeMode autoSizeMode = LabelAutoSizeMode.Default;
        public LabelControl() { base.AutoSize = true; }
        public LineLocation LineLocation { get; set; }
        public LabelLineOrientation LineOrientation { get; set; }
        /// <summary>
        /// No line is drawn in this stub, whatever LineVisible and LineLocation hold; the
        /// DevExpress label draws a line beside its text when LineVisible is true.
        /// </summary>
        public bool LineVisible { get; set; }
        public bool AllowHtmlString { get; set; }
        /// <summary>Default and Horizontal size to the text; Vertical keeps the width and grows in height; None keeps the size.</summary>
        public LabelAutoSizeMode AutoSizeMode
        {
            get { return autoSizeMode; }
            set { autoSizeMode = value; base.AutoSize = value == LabelAutoSizeMode.Default || value == LabelAutoSizeMode.Horizontal; FitHeight(); }
        }
        protected override BaseStyleControlViewInfo CreateViewInfo() { return new LabelControlViewInfo(this); }
        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); FitHeight(); }
        protected override void OnSizeChanged(EventArgs e) { base.OnSizeChanged(e); FitHeight(); }
        void FitHeight()
        {
            if (autoSizeMode != LabelAutoSizeMode.Vertical || Width <= 0) return;
            int h = TextRenderer.MeasureText(Text ?? string.Empty, Font, new Size(Math.Max(1, Width - Padding.Horizontal), int.MaxValue), TextFormatFlags.WordBreak).Height + Padding.Vertical;
            if (Height != h) Height = h;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            LabelControlViewInfo vi = ViewInfo as LabelControlViewInfo;
            string text = vi != null ? vi.DisplayText : Text;
            if (text == Text) { base.OnPaint(e); return; }
            TextRenderer.DrawText(e.Graphics, text, Font, ClientRectangle, ForeColor, TextFormatFlags.WordBreak);
        }
    }

    public class SimpleButtonImageOptions
    {
        readonly Button owner;
        internal SimpleButtonImageOptions(Button owner) { this.owner = owner; }
        public Image Image { get { return owner.Image; } set { owner.Image = value; } }
        ImageAlignToText align;
        public ImageAlignToText ImageToTextAlignment
        {
            get { return align; }
            set
            {
                align = value;
                string s = value.ToString();
                owner.TextImageRelation = s.StartsWith("Left") ? TextImageRelation.ImageBeforeText : s.StartsWith("Right") ? TextImageRelation.TextBeforeImage : s.StartsWith("Top") ? TextImageRelation.ImageAboveText : s.StartsWith("Bottom") ? TextImageRelation.TextAboveImage : TextImageRelation.Overlay;
            }
        }
    }

    public class SimpleButton : Button
    {
        BaseStyleControlViewInfo viewInfo;
        public SimpleButton() { ImageOptions = new SimpleButtonImageOptions(this); Appearance = new AppearanceObject(); Appearance.Changed += delegate { Appearance.ApplyTo(this); }; LookAndFeel = new UserLookAndFeel(); }
        public SimpleButtonImageOptions ImageOptions { get; private set; }
        public AppearanceObject Appearance { get; private set; }
        public UserLookAndFeel LookAndFeel { get; private set; }
        public Image Image { get { return base.Image; } set { base.Image = value; } }
        public bool AllowFocus { get { return GetStyle(ControlStyles.Selectable); } set { SetStyle(ControlStyles.Selectable, value); } }
        /// <summary>Clicks a visible, enabled button, one that takes no focus as well.</summary>
        public new void PerformClick() { if (Visible && Enabled) OnClick(EventArgs.Empty); }
        public PaintStyles PaintStyle { get { return FlatStyle == FlatStyle.Flat ? PaintStyles.Light : PaintStyles.Default; } set { FlatStyle = value == PaintStyles.Light ? FlatStyle.Flat : FlatStyle.Standard; if (value == PaintStyles.Light) FlatAppearance.BorderSize = 0; } }
        public DefaultBoolean ShowFocusRectangle { get; set; }
        protected override bool ShowFocusCues { get { return ShowFocusRectangle != DefaultBoolean.False && base.ShowFocusCues; } }
        protected virtual BaseStyleControlViewInfo CreateViewInfo() { return new SimpleButtonViewInfo(this); }
        protected internal BaseStyleControlViewInfo ViewInfo { get { return viewInfo ?? (viewInfo = CreateViewInfo()); } }
    }
}

namespace DevExpress.XtraEditors.Internal { }
namespace DevExpress.XtraEditors.DXErrorProvider { }
namespace DevExpress.Skins.Info { }
