// Stand-in for DevExpress.XtraTab (DevExpress WinForms suite): the tab control on a Windows Forms
// TabControl; border and look-and-feel settings hold their values.
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraTab
{
    public class XtraTabPage : TabPage
    {
        public XtraTabPage() { }
        public XtraTabPage(string text) : base(text) { }
    }

    public class XtraTabPageCollection
    {
        readonly TabControl owner;
        internal XtraTabPageCollection(TabControl owner) { this.owner = owner; }
        public int Count { get { return owner.TabPages.Count; } }
        public XtraTabPage this[int index] { get { return (XtraTabPage)owner.TabPages[index]; } }
        public XtraTabPage Add(string text) { XtraTabPage p = new XtraTabPage(text); owner.TabPages.Add(p); return p; }
        public void Add(XtraTabPage page) { owner.TabPages.Add(page); }
        public void Remove(XtraTabPage page) { owner.TabPages.Remove(page); }
        public void Clear() { owner.TabPages.Clear(); }
        public System.Collections.IEnumerator GetEnumerator() { return owner.TabPages.GetEnumerator(); }
    }

    public class XtraTabControl : TabControl
    {
        public XtraTabControl() { TabPages = new XtraTabPageCollection(this); LookAndFeel = new UserLookAndFeel(); }
        public new XtraTabPageCollection TabPages { get; private set; }
        public UserLookAndFeel LookAndFeel { get; private set; }
        public int SelectedTabPageIndex { get { return SelectedIndex; } set { SelectedIndex = value; } }
        /// <summary>
        /// The border and header-focus settings are only stored and change nothing on screen,
        /// unlike DevExpress, which paints by them.
        /// </summary>
        public BorderStyles BorderStyle { get; set; }
        public BorderStyles BorderStylePage { get; set; }
        public DefaultBoolean ShowHeaderFocus { get; set; }
    }
}

namespace DevExpress.XtraTab.ViewInfo { }
