// Stand-in for DevExpress.XtraBars (DevExpress WinForms suite): ribbon items hold their captions;
// DockManager keeps the dock panels of a form and saves/restores their layout as XML.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using DevExpress.Utils;

namespace DevExpress.XtraBars
{
    public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }

    /// <summary>A caption that can be put back to the one it was created with.</summary>
    public class CaptionHolder
    {
        string caption, original;
        public string Caption { get { return caption; } set { if (original == null) original = value; caption = value; } }
        /// <summary>Puts the original caption back; with force false only when the caption was changed.</summary>
        public void RestoreCaption(bool force) { if (original != null && (force || caption != original)) caption = original; }
    }

    public class BarItem : CaptionHolder
    {
        public BarItemVisibility Visibility { get; set; }
    }

    public class BarItemLink
    {
        public BarItemLink(BarItem item) { Item = item; }
        public BarItem Item { get; private set; }
        string caption;
        public string Caption { get { return caption ?? Item.Caption; } set { caption = value; } }
    }
}

namespace DevExpress.XtraBars.Ribbon
{
    public class RibbonPageGroup : CaptionHolder
    {
        public RibbonPageGroup() { ItemLinks = new List<BarItemLink>(); }
        public RibbonPageGroup(string text) : this() { Caption = text; }
        public List<BarItemLink> ItemLinks { get; private set; }
    }
    public class RibbonPage : CaptionHolder
    {
        public RibbonPage() { Groups = new List<RibbonPageGroup>(); }
        public RibbonPage(string text) : this() { Caption = text; }
        public List<RibbonPageGroup> Groups { get; private set; }
    }
    /// <summary>The ribbon's pages, groups and item links (captions only; nothing is drawn).</summary>
    public class RibbonControl : Control
    {
        public RibbonControl() { Pages = new List<RibbonPage>(); Dock = DockStyle.Top; Height = 0; }
        public List<RibbonPage> Pages { get; private set; }
        string original;
        public override string Text { get { return base.Text; } set { if (original == null) original = value; base.Text = value; } }
        public void RestoreCaption(bool force) { if (original != null && (force || Text != original)) base.Text = original; }
    }
    public class RibbonForm : DevExpress.XtraEditors.XtraForm
    {
        public RibbonControl Ribbon { get; set; }
    }
}

namespace DevExpress.XtraBars.Docking
{
    public class DockPanel : Panel
    {
        /// <summary>
        /// This ID is a string in this stub; a DevExpress DockPanel has a Guid ID.
        /// </summary>
        public string ID { get; set; }
    }

    public class DockManagerSerializationOptions
    {
        public bool RestoreDockPanelsText { get; set; } = true;
    }

    /// <summary>The dock panels of a form. The layout (each panel's dock, size, visibility and
    /// caption) is saved as XML and read back; a layout of another LayoutVersion raises LayoutUpgrade.</summary>
    public class DockManager : Component
    {
        public DockManager() { Panels = new List<DockPanel>(); SerializationOptions = new DockManagerSerializationOptions(); LayoutVersion = string.Empty; }
        public DockManager(Form form) : this() { Form = form; }
        public Form Form { get; set; }
        public List<DockPanel> Panels { get; private set; }
        public string LayoutVersion { get; set; }
        public DockManagerSerializationOptions SerializationOptions { get; private set; }
        public event LayoutAllowEventHandler BeforeLoadLayout;
        public event LayoutUpgradeEventHandler LayoutUpgrade;

        /// <summary>
        /// The XML shape here belongs to this stub only; DevExpress DockManager writes its layouts
        /// in another format.
        /// </summary>
        public void SaveLayoutToStream(Stream stream)
        {
            XmlWriterSettings s = new XmlWriterSettings { Indent = true, CloseOutput = false };
            using (XmlWriter w = XmlWriter.Create(stream, s))
            {
                w.WriteStartElement("DockLayout");
                w.WriteAttributeString("version", LayoutVersion ?? string.Empty);
                foreach (DockPanel p in Panels)
                {
                    w.WriteStartElement("Panel");
                    w.WriteAttributeString("id", p.ID ?? p.Name);
                    w.WriteAttributeString("text", p.Text ?? string.Empty);
                    w.WriteAttributeString("dock", p.Dock.ToString());
                    w.WriteAttributeString("visible", p.Visible.ToString(CultureInfo.InvariantCulture));
                    w.WriteAttributeString("width", p.Width.ToString(CultureInfo.InvariantCulture));
                    w.WriteAttributeString("height", p.Height.ToString(CultureInfo.InvariantCulture));
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
        }

        public void RestoreLayoutFromStream(Stream stream)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(stream);
            XmlElement root = doc.DocumentElement;
            if (root == null || root.Name != "DockLayout") throw new FormatException("not a dock layout");
            string version = root.GetAttribute("version");
            LayoutAllowEventArgs allow = new LayoutAllowEventArgs(version);
            BeforeLoadLayout?.Invoke(this, allow);
            if (!allow.Allow) return;
            foreach (XmlElement e in root.SelectNodes("Panel"))
            {
                DockPanel p = Panels.Find(x => (x.ID ?? x.Name) == e.GetAttribute("id"));
                if (p == null) continue;
                p.Dock = (DockStyle)Enum.Parse(typeof(DockStyle), e.GetAttribute("dock"));
                p.Visible = bool.Parse(e.GetAttribute("visible"));
                p.Size = new Size(int.Parse(e.GetAttribute("width"), CultureInfo.InvariantCulture), int.Parse(e.GetAttribute("height"), CultureInfo.InvariantCulture));
                if (SerializationOptions.RestoreDockPanelsText) p.Text = e.GetAttribute("text");
            }
            if (version != (LayoutVersion ?? string.Empty)) LayoutUpgrade?.Invoke(this, new LayoutUpgradeEventArgs(version));
        }

        public void SaveLayoutToXml(string path) { using (FileStream f = File.Create(path)) SaveLayoutToStream(f); }
        public void RestoreLayoutFromXml(string path) { using (FileStream f = File.OpenRead(path)) RestoreLayoutFromStream(f); }
    }
}
