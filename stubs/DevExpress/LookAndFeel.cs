// Stand-in for DevExpress.LookAndFeel and DevExpress.Skins (DevExpress WinForms suite): look-and-feel
// settings hold their values; a skin is a table of named colours taken from the system colours.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DevExpress.LookAndFeel
{
    public enum LookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, Skin }

    public class UserLookAndFeel
    {
        static readonly UserLookAndFeel defaultLookAndFeel = new UserLookAndFeel();
        public static UserLookAndFeel Default { get { return defaultLookAndFeel; } }
        public string SkinName { get; set; }
        public LookAndFeelStyle Style { get; set; }
        public bool UseDefaultLookAndFeel { get; set; } = true;
        /// <summary>The settings in force: the shared default while this one defers to it.</summary>
        public UserLookAndFeel ActiveLookAndFeel { get { return UseDefaultLookAndFeel && this != defaultLookAndFeel ? defaultLookAndFeel : this; } }
    }
}

namespace DevExpress.Skins
{
    using DevExpress.LookAndFeel;

    public class SkinColor
    {
        public Color BackColor, ForeColor;
        public Color GetBackColor() { return BackColor; }
        public Color GetForeColor() { return ForeColor; }
    }

    public class SkinElement
    {
        internal SkinElement(Skin skin, string name, Color back, Color fore) { Skin = skin; ElementName = name; Color = new SkinColor { BackColor = back, ForeColor = fore }; }
        public string ElementName { get; private set; }
        public Skin Skin { get; private set; }
        public SkinColor Color { get; private set; }
    }

    public class SkinColors
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        internal SkinColors()
        {
            colors[CommonColors.Control] = SystemColors.Control;
            colors[CommonColors.ControlText] = SystemColors.ControlText;
            colors[CommonColors.Window] = SystemColors.Window;
            colors[CommonColors.WindowText] = SystemColors.WindowText;
        }
        /// <summary>The named colour, or Color.Empty when the skin has none by that name.</summary>
        public Color GetColor(string name)
        {
            Color c;
            return name != null && colors.TryGetValue(name, out c) ? c : Color.Empty;
        }
    }

    /// <summary>The elements one skin product draws with; unknown elements come back filled with
    /// the control colours.</summary>
    public class Skin
    {
        readonly Dictionary<string, SkinElement> elements = new Dictionary<string, SkinElement>();
        internal Skin() { Colors = new SkinColors(); }
        public SkinColors Colors { get; private set; }
        public SkinElement this[string name]
        {
            get
            {
                SkinElement e;
                if (!elements.TryGetValue(name, out e))
                    elements[name] = e = new SkinElement(this, name, SystemColors.Control, SystemColors.ControlText);
                return e;
            }
        }
        /// <summary>
        /// Both return the colour unchanged in this stub, whereas a DevExpress skin maps system
        /// colours to its own.
        /// </summary>
        public Color GetSystemColor(Color color) { return color; }
        public Color TranslateColor(Color color) { return color; }

        static readonly Dictionary<string, Skin> skins = new Dictionary<string, Skin>();
        internal static Skin Get(string product, UserLookAndFeel lookAndFeel)
        {
            string key = product + "|" + (lookAndFeel?.ActiveLookAndFeel.SkinName ?? string.Empty);
            lock (skins)
            {
                Skin s;
                if (!skins.TryGetValue(key, out s))
                    skins[key] = s = new Skin();
                return s;
            }
        }
    }

    public static class CommonColors
    {
        public const string Control = "Control", ControlText = "ControlText", Window = "Window", WindowText = "WindowText";
    }
    public static class CommonSkins
    {
        public static Skin GetSkin(UserLookAndFeel lookAndFeel) { return Skin.Get("Common", lookAndFeel); }
    }
    public static class EditorsSkins
    {
        public const string SkinTrackBarTrack = "TrackBarTrack";
        public static Skin GetSkin(UserLookAndFeel lookAndFeel) { return Skin.Get("Editors", lookAndFeel); }
    }
    public static class NavPaneSkins
    {
        public const string SkinCaption = "Caption";
        public static Skin GetSkin(UserLookAndFeel lookAndFeel) { return Skin.Get("NavPane", lookAndFeel); }
    }
    public static class RibbonSkins
    {
        public const string SkinTabPanel = "TabPanel", SkinTabPanelGroupCaption = "TabPanelGroupCaption";
        public static Skin GetSkin(UserLookAndFeel lookAndFeel) { return Skin.Get("Ribbon", lookAndFeel); }
    }
    public static class TabSkins
    {
        public const string SkinTabHeaderLine = "TabHeaderLine";
        public static Skin GetSkin(UserLookAndFeel lookAndFeel) { return Skin.Get("Tab", lookAndFeel); }
    }

    /// <summary>What a skin element is painted on: the element and its bounds.</summary>
    public class SkinElementInfo : DevExpress.Utils.Drawing.ObjectInfoArgs
    {
        public SkinElementInfo(SkinElement element, Rectangle bounds) { Element = element; Bounds = bounds; }
        public SkinElement Element { get; private set; }
    }

    /// <summary>Paints a skin element as a plain fill of its back colour.</summary>
    public class SkinElementPainter : DevExpress.Utils.Drawing.ObjectPainter
    {
        public static readonly SkinElementPainter Default = new SkinElementPainter();
        public override void DrawObject(DevExpress.Utils.Drawing.ObjectInfoArgs e)
        {
            SkinElementInfo info = e as SkinElementInfo;
            if (info == null) return;
            using (SolidBrush b = new SolidBrush(info.Element.Color.BackColor))
                e.Cache.Graphics.FillRectangle(b, info.Bounds);
        }
    }
}
