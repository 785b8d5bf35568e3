// Stand-in for DevExpress.XtraTreeList (DevExpress WinForms suite): TreeList on a Windows Forms
// TreeView with check boxes; every TreeListNode is backed by a TreeNode.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
    public enum HitInfoType { None, Empty, Button, Cell, Column, RowPreview, StateImage, SelectImage, Row }
    public enum NodeChangeTypeEnum { Add, Remove, Expanded, CheckedState, Tag, ImageIndex }

    public class TreeListHitInfo
    {
        public HitInfoType HitInfoType { get; internal set; }
        public TreeListNode Node { get; internal set; }
        public Rectangle Bounds { get; internal set; }
    }

    public class TreeListOptionsView { public bool ShowColumns { get; set; } = true; public bool ShowHorzLines { get; set; } = true; public bool ShowIndicator { get; set; } = true; }
    public class TreeListOptionsBehavior { public bool Editable { get; set; } = true; }
    public class TreeListOptionsSelection
    {
        public bool MultiSelect { get; set; }
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public bool EnableAppearanceFocusedRow { get; set; } = true;
        public bool UseIndicatorForSelection { get; set; } = true;
    }
    public class RepositoryItemCollection : CollectionBase
    {
        public int Add(RepositoryItem item) { return List.Add(item); }
    }
    public class TreeListColumnCollection : CollectionBase
    {
        public TreeListColumn this[int index] { get { return (TreeListColumn)List[index]; } }
        public int Add(TreeListColumn column) { return List.Add(column); }
        public void AddRange(TreeListColumn[] columns) { foreach (TreeListColumn c in columns) List.Add(c); }
    }
    public class TreeListMultiSelection : List<TreeListNode> { }

    public class CustomDrawNodeCellEventArgs : EventArgs
    {
        public CustomDrawNodeCellEventArgs(Graphics graphics, Rectangle bounds, TreeListNode node, TreeListColumn column) { Graphics = graphics; Bounds = bounds; Node = node; Column = column; Appearance = new DevExpress.Utils.AppearanceObject(); }
        public Graphics Graphics { get; private set; }
        public Rectangle Bounds { get; private set; }
        public TreeListNode Node { get; private set; }
        public TreeListColumn Column { get; private set; }
        public DevExpress.Utils.AppearanceObject Appearance { get; private set; }
        public bool Handled { get; set; }
    }
    public class CustomDrawNodeCheckBoxEventArgs : EventArgs
    {
        public CustomDrawNodeCheckBoxEventArgs(Graphics graphics, Rectangle bounds, TreeListNode node) { Graphics = graphics; Bounds = bounds; Node = node; }
        public Graphics Graphics { get; private set; }
        public Rectangle Bounds { get; private set; }
        public TreeListNode Node { get; private set; }
        public bool Handled { get; set; }
    }
    public class NodeEventArgs : EventArgs { public NodeEventArgs(TreeListNode node) { Node = node; } public TreeListNode Node { get; private set; } }
    public delegate void NodeEventHandler(object sender, NodeEventArgs e);

    /// <summary>A tree of nodes with check boxes, drawn by a Windows Forms TreeView.</summary>
    public class TreeList : TreeView, System.ComponentModel.ISupportInitialize
    {
        readonly Dictionary<object, TreeListNode> byId = new Dictionary<object, TreeListNode>();
        int nextId;
        bool loaded;
        internal bool changingCheck;

        public TreeList()
        {
            Nodes = new TreeListNodes(this, null);
            OptionsView = new TreeListOptionsView();
            OptionsBehavior = new TreeListOptionsBehavior();
            OptionsSelection = new TreeListOptionsSelection();
            RepositoryItems = new RepositoryItemCollection();
            Columns = new TreeListColumnCollection();
            Selection = new TreeListMultiSelection();
            LookAndFeel = new UserLookAndFeel();
            CheckBoxes = true;
            DrawMode = TreeViewDrawMode.OwnerDrawText;
        }
        public new TreeListNodes Nodes { get; private set; }
        public TreeListOptionsView OptionsView { get; private set; }
        public TreeListOptionsBehavior OptionsBehavior { get; private set; }
        public TreeListOptionsSelection OptionsSelection { get; private set; }
        public RepositoryItemCollection RepositoryItems { get; private set; }
        public TreeListColumnCollection Columns { get; private set; }
        public TreeListMultiSelection Selection { get; private set; }
        public UserLookAndFeel LookAndFeel { get; private set; }
        /// <summary>
        /// This is always the first column, whatever the user focused, unlike DevExpress, where it
        /// follows the focused cell.
        /// </summary>
        public TreeListColumn FocusedColumn { get { return Columns.Count > 0 ? Columns[0] : null; } }
        public TreeListNode FocusedNode
        {
            get { return SelectedNode?.Tag as TreeListNode; }
            set { SelectedNode = value?.TreeNode; }
        }
        public event NodeEventHandler AfterCheckNode;

        public virtual void BeginInit() { }
        public virtual void EndInit() { }
        public void ForceInitialize() { if (!loaded) { loaded = true; OnLoaded(); } }
        protected virtual void OnLoaded() { }
        protected override void OnCreateControl() { base.OnCreateControl(); ForceInitialize(); }

        /// <summary>Adds a node under the node with id parentNodeId (-1: at the root); the first value is its text.</summary>
        public TreeListNode AppendNode(object nodeData, int parentNodeId)
        {
            TreeListNode parent = null;
            if (parentNodeId >= 0) byId.TryGetValue(parentNodeId, out parent);
            TreeListNodes owner = parent != null ? parent.Nodes : Nodes;
            object[] values = nodeData as object[];
            // Only the first value is kept, as the node's text, unlike DevExpress, which stores
            // one value per column.
            TreeListNode node = new TreeListNode(nextId++, owner, values != null && values.Length > 0 ? Convert.ToString(values[0]) : Convert.ToString(nodeData));
            byId[node.Id] = node;
            owner.AddNode(node);
            InternalNodeChanged(node, owner, NodeChangeTypeEnum.Add);
            return node;
        }
        public TreeListNode FindNodeByKeyID(object keyID)
        {
            TreeListNode n;
            return keyID != null && byId.TryGetValue(keyID, out n) ? n : null;
        }

        public TreeListHitInfo CalcHitInfo(Point pt)
        {
            TreeViewHitTestInfo h = HitTest(pt);
            TreeListHitInfo info = new TreeListHitInfo { Node = h.Node?.Tag as TreeListNode };
            switch (h.Location)
            {
                case TreeViewHitTestLocations.PlusMinus: info.HitInfoType = HitInfoType.Button; break;
                case TreeViewHitTestLocations.Label: info.HitInfoType = HitInfoType.Cell; break;
                case TreeViewHitTestLocations.StateImage: info.HitInfoType = HitInfoType.StateImage; break;
                case TreeViewHitTestLocations.Image: info.HitInfoType = HitInfoType.SelectImage; break;
                case TreeViewHitTestLocations.RightOfLabel:
                case TreeViewHitTestLocations.Indent: info.HitInfoType = HitInfoType.Row; break;
                default: info.HitInfoType = info.Node == null ? HitInfoType.Empty : HitInfoType.Row; break;
            }
            if (h.Node != null) info.Bounds = h.Node.Bounds;
            return info;
        }
        public void InvalidateNode(TreeListNode node) { if (node?.TreeNode.TreeView != null) Invalidate(node.TreeNode.Bounds); }

        /// <summary>Every change of a node passes here (adds, check states).</summary>
        protected virtual void InternalNodeChanged(TreeListNode node, TreeListNodes nodes, NodeChangeTypeEnum changeType)
        {
            // The event is raised for check changes made from code as well as by the user;
            // DevExpress raises AfterCheckNode only for the user's changes.
            if (changeType == NodeChangeTypeEnum.CheckedState) AfterCheckNode?.Invoke(this, new NodeEventArgs(node));
        }
        internal void NodeChanged(TreeListNode node, NodeChangeTypeEnum type) { InternalNodeChanged(node, node.Owner, type); }

        protected virtual void RaiseCustomDrawNodeCell(CustomDrawNodeCellEventArgs e) { }
        /// <summary>
        /// Nothing in this stub calls this, so check boxes are always drawn by the TreeView, unlike
        /// DevExpress, which raises the event for each node it draws.
        /// </summary>
        protected virtual void RaiseCustomDrawNodeCheckBox(CustomDrawNodeCheckBoxEventArgs e) { }

        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            base.OnAfterCheck(e);
            TreeListNode n = e.Node.Tag as TreeListNode;
            if (n != null && !changingCheck) n.CheckState = e.Node.Checked ? CheckState.Checked : CheckState.Unchecked;
        }
        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            TreeListNode n = e.Node.Tag as TreeListNode;
            if ((ModifierKeys & Keys.Control) == 0 || !OptionsSelection.MultiSelect) Selection.Clear();
            if (n != null && !Selection.Contains(n)) Selection.Add(n);
        }
        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            TreeListNode n = e.Node.Tag as TreeListNode;
            CustomDrawNodeCellEventArgs c = new CustomDrawNodeCellEventArgs(e.Graphics, e.Bounds, n, FocusedColumn);
            if (n != null) RaiseCustomDrawNodeCell(c);
            if (c.Handled) return;
            Color back = c.Appearance.Options.UseBackColor ? c.Appearance.BackColor : (e.State & TreeNodeStates.Selected) != 0 ? SystemColors.Highlight : BackColor;
            Color fore = c.Appearance.Options.UseForeColor ? c.Appearance.ForeColor : (e.State & TreeNodeStates.Selected) != 0 ? SystemColors.HighlightText : ForeColor;
            using (SolidBrush b = new SolidBrush(back)) e.Graphics.FillRectangle(b, e.Bounds);
            TextRenderer.DrawText(e.Graphics, e.Node.Text, Font, e.Bounds, fore, TextFormatFlags.VerticalCenter);
        }
    }
}

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListColumn
    {
        public string Caption { get; set; }
        public string FieldName { get; set; }
        public bool Visible { get; set; }
        public int VisibleIndex { get; set; } = -1;
        public int Width { get; set; } = 75;
    }
}

namespace DevExpress.XtraTreeList.Nodes
{
    public class TreeListNodes : IEnumerable
    {
        readonly List<TreeListNode> list = new List<TreeListNode>();
        internal TreeListNodes(TreeList tree, TreeListNode parent) { TreeList = tree; ParentNode = parent; }
        public TreeList TreeList { get; private set; }
        public TreeListNode ParentNode { get; private set; }
        public int Count { get { return list.Count; } }
        public TreeListNode this[int index] { get { return list[index]; } }
        internal void AddNode(TreeListNode node)
        {
            list.Add(node);
            (ParentNode != null ? ParentNode.TreeNode.Nodes : ((TreeView)TreeList).Nodes).Add(node.TreeNode);
        }
        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
    }

    public class TreeListNode
    {
        CheckState checkState;
        internal TreeListNode(int id, TreeListNodes owner, string text)
        {
            Id = id;
            Owner = owner;
            TreeNode = new TreeNode(text) { Tag = this };
            Nodes = new TreeListNodes(owner.TreeList, this);
        }
        internal TreeNode TreeNode { get; private set; }
        internal TreeListNodes Owner { get; private set; }
        public int Id { get; private set; }
        public TreeListNodes Nodes { get; private set; }
        public TreeListNode ParentNode { get { return Owner.ParentNode; } }
        public TreeList TreeList { get { return Owner.TreeList; } }
        public object Tag { get; set; }
        public int ImageIndex { get; set; } = -1;
        public bool Expanded { get { return TreeNode.IsExpanded; } set { if (value) TreeNode.Expand(); else TreeNode.Collapse(); } }
        /// <summary>
        /// The column is ignored and every column gives the node text, unlike DevExpress, which
        /// gives that column's cell text.
        /// </summary>
        public string GetDisplayText(int column) { return TreeNode.Text; }
        public bool Checked { get { return checkState == CheckState.Checked; } set { CheckState = value ? CheckState.Checked : CheckState.Unchecked; } }
        /// <summary>Setting the state shows it in the tree and reports the change to the TreeList.</summary>
        public CheckState CheckState
        {
            get { return checkState; }
            set
            {
                if (checkState == value) return;
                checkState = value;
                TreeList.changingCheck = true;
                // An indeterminate state shows as an empty box here, because a TreeView check box
                // has only two states; DevExpress draws a third, indeterminate look.
                try { TreeNode.Checked = value == CheckState.Checked; }
                finally { TreeList.changingCheck = false; }
                TreeList.NodeChanged(this, NodeChangeTypeEnum.CheckedState);
            }
        }
    }
}
