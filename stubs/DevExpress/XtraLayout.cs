// Stand-in for DevExpress.XtraLayout and DevExpress.XtraVerticalGrid (DevExpress WinForms suite):
// the layout control is a panel whose look-and-feel settings hold their values; the property grid
// is a Windows Forms PropertyGrid whose layout (sort order, panes) is saved and restored as XML.
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using DevExpress.LookAndFeel;
using DevExpress.Utils;

namespace DevExpress.XtraLayout
{
    /// <summary>
    /// This panel has no layout items and places its children as a plain Panel does, unlike
    /// DevExpress LayoutControl, which arranges controls in layout items.
    /// </summary>
    public class LayoutControl : Panel
    {
        public LayoutControl() { LookAndFeel = new UserLookAndFeel(); }
        public UserLookAndFeel LookAndFeel { get; private set; }
    }
}

namespace DevExpress.XtraLayout.Utils { }

namespace DevExpress.XtraVerticalGrid
{
    public class PropertyGridControl : PropertyGrid
    {
        public event LayoutAllowEventHandler BeforeLoadLayout;
        public string LayoutVersion { get; set; }
        public void SaveLayoutToStream(Stream stream)
        {
            using (XmlWriter w = XmlWriter.Create(stream, new XmlWriterSettings { CloseOutput = false }))
            {
                w.WriteStartElement("PropertyGridLayout");
                w.WriteAttributeString("version", LayoutVersion ?? string.Empty);
                w.WriteAttributeString("sort", PropertySort.ToString());
                w.WriteAttributeString("help", HelpVisible.ToString());
                w.WriteAttributeString("toolbar", ToolbarVisible.ToString());
                w.WriteEndElement();
            }
        }
        public void RestoreLayoutFromStream(Stream stream)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(stream);
            XmlElement root = doc.DocumentElement;
            if (root == null || root.Name != "PropertyGridLayout") throw new FormatException("not a property grid layout");
            LayoutAllowEventArgs allow = new LayoutAllowEventArgs(root.GetAttribute("version"));
            BeforeLoadLayout?.Invoke(this, allow);
            if (!allow.Allow) return;
            PropertySort = (PropertySort)Enum.Parse(typeof(PropertySort), root.GetAttribute("sort"));
            HelpVisible = bool.Parse(root.GetAttribute("help"));
            ToolbarVisible = bool.Parse(root.GetAttribute("toolbar"));
        }
    }
}
