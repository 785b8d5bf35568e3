/*
 * A DevExpress TreeList subclass that shows one title column and uses check boxes as a
 * multi-selection. Nodes are added under the node on top of the parents stack. Clicking a cell
 * toggles its check, and check changes spread down to every child and up to the direct parent. The
 * node under the mouse is tracked for highlighting. Cell and check box drawing are done here, and
 * the onDraw event can make a row bold or replace its check box with a dotted line.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BaseLibNet2020;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.Skins;

namespace TeltaZo
{
    public class TreeLink : TreeList
    {
        /// <summary>
        /// The top node is the parent for AddNode. Pop sets it back to null once it is empty, so
        /// later nodes go to the root again.
        /// </summary>
        internal Stack<TreeListNode> parents;
        RepositoryItem repositoryItem1;
        Pen dottedPen;
        /// <summary>
        /// The node under the mouse, changed only through DragNode so that the old and new rows are
        /// repainted.
        /// </summary>
        TreeListNode rowDrag = null;
        Rectangle dragRect;
        /// <summary>
        /// Static, so one flag is shared by every TreeLink. It is true while a check change is
        /// spreading to children.
        /// </summary>
        static bool notify = false;

        /// <summary>
        /// Handlers get bold set to false and check set to the MultiSelect value. Values they
        /// change are read back after the call. Because one args object is passed to all
        /// subscribers, a later handler sees what an earlier one wrote.
        /// </summary>
        public class OnDrawArgs : EventArgs
        {
            public TreeListNode node;
            public bool bold;
            public bool check;
        }
        public delegate void OnDrawHandler(object sender, OnDrawArgs e);
        OnDrawHandler onDrawHandler;

        public TreeLink()
        {
            repositoryItem1 = new RepositoryItem();

            // The view options are always set. In the designer the method then returns before
            // ForceInitialize and the repository item are added.
            this.OptionsView.ShowColumns = false;
            this.OptionsView.ShowHorzLines = false;
            this.OptionsView.ShowIndicator = false;
            this.OptionsBehavior.Editable = false;
            this.OptionsSelection.MultiSelect = true;
            this.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.OptionsSelection.EnableAppearanceFocusedRow = false;
            this.OptionsSelection.UseIndicatorForSelection = false;
            if (DesignMode)
                return;

            this.ForceInitialize();
            this.RepositoryItems.Add(repositoryItem1);
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();

            if (DesignMode)
                return;

            // Nodes are appended with a one-value data array, so without a column their titles
            // would not show. The added column takes the control's full width.
            if (this.Columns.Count == 0)
            {
                TreeListColumn col = new TreeListColumn();
                col.Visible = true;
                col.Width = this.Width;
                col.VisibleIndex = 0;
                this.Columns.AddRange(new[] { col });
            }
        }

        /// <summary>
        /// Returns null both when nothing is selected and when two or more nodes are selected.
        /// </summary>
        public TreeListNode selected
        {
            get
            {
                if (this.Selection.Count != 1)
                {
                    return null;
                }

                return this.Selection[0];
            }
        }

        /// <summary>
        /// The new node goes under the node on top of parents, or at root level (-1) when no
        /// stack is set. userData becomes the Tag, which Find, FindByString and checkedList search.
        /// </summary>
        public TreeListNode AddNode(string title, object userData = null, int imageIndex = -1)
        {
            // The stack is only peeked here, so several nodes can be added under one parent before
            // Pop.
            var node = base.AppendNode(new object[] { title }, parents != null ? parents.Peek().Id : -1);
            node.Tag = userData;
            node.ImageIndex = imageIndex;
            return node;
        }

        public void UnCheckAll()
        {
            // Walks every node in the tree, parents before their children, through the nodes
            // property.
            foreach (TreeListNode item in this.nodes)
            {
                item.Checked = false;
            }
        }

        public void CheckAll()
        {
            foreach (TreeListNode item in this.nodes)
            {
                item.Checked = true;
            }
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            TreeListHitInfo hi = this.CalcHitInfo(new Point(e.X, e.Y));

            // A Column hit gives a null Node, so DragNode is cleared there as well.
            if (hi.HitInfoType == HitInfoType.Button || hi.HitInfoType == HitInfoType.Cell || hi.HitInfoType == HitInfoType.Column || hi.HitInfoType == HitInfoType.RowPreview)
            {
                if (hi.HitInfoType == HitInfoType.RowPreview)
                    dragRect = hi.Bounds;
                this.Cursor = Cursors.Default;
                DragNode = hi.Node;
                return;
            }


            // Over empty space the cursor becomes a hand and the highlight is cleared.
            this.Cursor = Cursors.Hand;
            DragNode = null;
            dragRect = new Rectangle(0, 0, 50, 50);
        }

        protected override void RaiseCustomDrawNodeCheckBox(CustomDrawNodeCheckBoxEventArgs e)
        {
            // Without MultiSelect, check boxes are drawn the default way and onDraw is not raised
            // for them.
            if (!this.OptionsSelection.MultiSelect)
            {
                base.RaiseCustomDrawNodeCheckBox(e);
                return;
            }

            bool b = false;
            bool c = this.OptionsSelection.MultiSelect;

            if (this.onDrawHandler != null)
            {
                var a = new OnDrawArgs();
                a.node = e.Node;
                a.bold = b;
                a.check = c;
                this.onDrawHandler(this, a);
                b = a.bold;
                c = a.check;
            }

            // A handler set check to false, so a dotted line takes the place of the box. For 16x16
            // bounds at (x, y), the line runs from (x, y+8) to (x+12, y+8), which is three
            // quarters of the width at mid-height.
            if (!c)
            {
                // The pen is created on first use and then reused for all later rows.
                if (this.dottedPen == null)
                {
                    this.dottedPen = BaseLibNet2020.EditorManager.SortBookmark(BaseLibNet2020.BuilderSet.SortBookmark(), 1F);
                    this.dottedPen.DashPattern = new float[] { 1.3F, 1.1F };
                }

                var bounds = e.Bounds;
                var pointStart = bounds.Location;
                pointStart.Offset(0, bounds.Height / 2);
                var pointEnd = bounds.Location;
                pointEnd.Offset(3 * bounds.Width / 4, bounds.Height / 2);
                e.Graphics.DrawLine(this.dottedPen, pointStart, pointEnd);
                e.Handled = true;
                return;
            }

            base.RaiseCustomDrawNodeCheckBox(e);
        }

        protected override void RaiseCustomDrawNodeCell(CustomDrawNodeCellEventArgs e)
        {
            bool b = false;
            bool c = this.OptionsSelection.MultiSelect;

            if (this.onDrawHandler != null)
            {
                var a = new OnDrawArgs();
                a.node = e.Node;
                a.bold = b;
                a.check = c;
                this.onDrawHandler(this, a);
                b = a.bold;
                c = a.check;
            }

            var treeList = this;

            Color backColor, borderColor;
            // One of three back/border color pairs is chosen from the skin: the focused cell
            // first, then the node under the mouse, then all other cells.
            if (e.Node == treeList.FocusedNode && e.Column == treeList.FocusedColumn)
            {
                var skin = BaseLibNet2020.NetworkScope.SortBookmark(BaseLibNet2020.MemoryEditor.SortBookmark());
                backColor = BaseLibNet2020.MenuLayout.SortBookmark(BaseLibNet2020.ActionList.SortBookmark(BaseLibNet2020.AssistantDictionary.SortBookmark(skin)), BaseLibNet2020.EmulatorFactory.GetString(1067));
                borderColor = BaseLibNet2020.MenuLayout.SortBookmark(BaseLibNet2020.ActionList.SortBookmark(BaseLibNet2020.AssistantDictionary.SortBookmark(skin)), BaseLibNet2020.EmulatorFactory.GetString(1086));
            }
            else if (e.Node == DragNode)
            {
                var skin = BaseLibNet2020.NetworkScope.SortBookmark(BaseLibNet2020.MemoryEditor.SortBookmark());
                backColor = BaseLibNet2020.MenuLayout.SortBookmark(BaseLibNet2020.ActionList.SortBookmark(BaseLibNet2020.AssistantDictionary.SortBookmark(skin)), BaseLibNet2020.EmulatorFactory.GetString(1113));
                borderColor = BaseLibNet2020.MenuLayout.SortBookmark(BaseLibNet2020.ActionList.SortBookmark(BaseLibNet2020.AssistantDictionary.SortBookmark(skin)), BaseLibNet2020.EmulatorFactory.GetString(1128));
            }
            else
            {
                var skin = BaseLibNet2020.NetworkScope.SortBookmark(BaseLibNet2020.MemoryEditor.SortBookmark());
                backColor = BaseLibNet2020.MenuLayout.SortBookmark(BaseLibNet2020.ActionList.SortBookmark(BaseLibNet2020.AssistantDictionary.SortBookmark(skin)), BaseLibNet2020.EmulatorFactory.GetString(1151));
                borderColor = BaseLibNet2020.MenuLayout.SortBookmark(BaseLibNet2020.ActionList.SortBookmark(BaseLibNet2020.AssistantDictionary.SortBookmark(skin)), BaseLibNet2020.EmulatorFactory.GetString(1164));
            }

            BaseLibNet2020.PcitureDictionary.SortBookmark(BaseLibNet2020.OptionsContext.SortBookmark(BaseLibNet2020.AssemblyScope.SortBookmark(e)), BaseLibNet2020.AspectList.SortBookmark(e), BaseLibNet2020.ActivatorSet.SortBookmark(backColor), BaseLibNet2020.DeviceConverter.SortBookmark(e));
            BaseLibNet2020.DomainLayout.SortBookmark(BaseLibNet2020.SolutionDictionary.SortBookmark(e), borderColor);

            // Bold comes only from an onDraw handler, since it defaults to false.
            if (b)
            {
                BaseLibNet2020.ConfigStack.SortBookmark(BaseLibNet2020.SolutionDictionary.SortBookmark(e), BaseLibNet2020.WindowManager.SortBookmark(BaseLibNet2020.MenuEventArgs.SortBookmark(BaseLibNet2020.SolutionDictionary.SortBookmark(e)), FontStyle.Bold));
            }

            BaseLibNet2020.DriveDesigner.SortBookmark(BaseLibNet2020.OptionsInvoker.SortBookmark(BaseLibNet2020.StoreType.SortBookmark(treeList)), e);
            // Marks the cell as drawn here, so the default drawing is skipped.
            e.Handled = true;
        }

        TreeListNode DragNode
        {
            get
            {
                return rowDrag;
            }
            set
            {
                // Assigning the same node again does nothing, so moving within one row does not
                // repaint it.
                if (rowDrag != value)
                {
                    TreeListNode prevDragRow = rowDrag;
                    rowDrag = value;
                    if (LookAndFeel != null)
                        Invalidate();
                    InvalidateNode(prevDragRow);
                    InvalidateNode(rowDrag);
                }
            }
        }

        /// <summary>
        /// Ends the current nesting level started with the parents stack.
        /// </summary>
        public void Pop()
        {
            parents.Pop();
            if (parents.Count == 0)
                parents = null;
        }

        /// <summary>
        /// Yields the node and then its whole subtree, depth first. For A with children B (which
        /// holds C) and D, the order is A, B, C, D.
        /// </summary>
        IEnumerable<TreeListNode> EnumerateNodes(TreeListNode node)
        {
            yield return node;

            foreach (TreeListNode childNode in node.Nodes)
            {
                foreach (TreeListNode subNode in this.EnumerateNodes(childNode))
                    yield return subNode;
            }
        }

        /// <summary>
        /// Lazy: the tree is read while the caller iterates, not copied first.
        /// </summary>
        public IEnumerable<TreeListNode> nodes
        {
            get
            {
                foreach (TreeListNode rootNode in this.Nodes)
                {
                    foreach (TreeListNode node in this.EnumerateNodes(rootNode))
                        yield return node;
                }
            }
        }

        /// <summary>
        /// Checked nodes without a Tag are left out, so the result can have fewer items than there
        /// are checked rows.
        /// </summary>
        public IEnumerable<object> checkedList
        {
            get
            {
                foreach (TreeListNode node in this.nodes)
                {
                    if (node.Checked && node.Tag != null)
                        yield return node.Tag;
                }
            }
        }

        public TreeListNode this[object id]
        {
            get
            {
                // Looks the node up by key ID, not by the Tag that AddNode sets. Find and
                // FindByString are the ones that match on Tag.
                return base.FindNodeByKeyID(id);
            }
        }

        public TreeListNode Find(object id)
        {
            foreach (TreeListNode node in this.nodes)
            {
                // Both operands are object, so this compares references. A boxed number that is
                // equal in value but is a different box will not match. FindByString matches by
                // text instead.
                if (node.Tag == id)
                    return node;
            }

            return null;
        }

        public TreeListNode FindByString(string idString)
        {
            foreach (TreeListNode node in this.nodes)
            {
                // Nodes with a null Tag are skipped. The first match in parent-before-child order
                // is returned.
                if (node.Tag != null)
                {
                    // Strings are compared by value. Other tags are compared through their
                    // ToString text, so the tag 5 matches "5".
                    if (node.Tag is string)
                    {
                        if ((string)node.Tag == idString)
                            return node;
                    }
                    else
                    {
                        if (node.Tag.ToString() == idString)
                            return node;
                    }
                }
            }

            return null;
        }

        protected override void InternalNodeChanged(TreeListNode node, TreeListNodes nodes, NodeChangeTypeEnum changeType)
        {
            if (changeType == NodeChangeTypeEnum.CheckedState)
            {
                // A Checked or Unchecked change copies the new state to every direct child.
                if (node.CheckState != CheckState.Indeterminate)
                {
                    bool prevNotify = notify;
                    notify = true;
                    try
                    {
                        foreach (TreeListNode subNode in node.Nodes)
                            subNode.Checked = node.Checked;

                        // Only the change that starts a cascade updates the parent. Changes made
                        // while notify is set do not, so only the direct parent is recomputed
                        // here.
                        if (!prevNotify)
                        {
                            if (node.ParentNode != null)
                            {
                                bool foundChecked = false;
                                bool foundUnChecked = false;
                                foreach (TreeListNode subNode in node.ParentNode.Nodes)
                                {
                                    if (subNode.Checked)
                                        foundChecked = true;
                                    else
                                        foundUnChecked = true;
                                }

                                // Mixed siblings make the parent Indeterminate, and uniform
                                // siblings give the parent their own state. For example, with two
                                // children where one is checked, the parent becomes Indeterminate.
                                // This assignment runs while notify is still true, so the reset in
                                // the else branch does not undo it.
                                if (foundChecked && foundUnChecked)
                                    node.ParentNode.CheckState = CheckState.Indeterminate;
                                else
                                {
                                    if (foundChecked)
                                        node.ParentNode.CheckState = CheckState.Checked;
                                    else if (foundUnChecked)
                                        node.ParentNode.CheckState = CheckState.Unchecked;
                                }
                            }
                        }
                    }
                    finally
                    {
                        notify = prevNotify;
                    }
                }
                else
                {
                    // An Indeterminate state set from outside a cascade is turned into Unchecked,
                    // so only the sibling check above can produce it.
                    if (!notify)
                        node.CheckState = CheckState.Unchecked;
                }
            }

            base.InternalNodeChanged(node, nodes, changeType);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            var hi = this.CalcHitInfo(new Point(e.X, e.Y));
            // In multi-select mode only a Cell hit toggles the check. Clicks on other parts of a
            // row leave it as it is.
            if (this.OptionsSelection.MultiSelect)
            {
                if (hi.Node != null)
                {
                    if (hi.HitInfoType == HitInfoType.Cell)
                    {
                        hi.Node.Checked = !hi.Node.Checked;
                    }
                }
            }
        }

        public event OnDrawHandler onDraw
        {
            // Handlers are combined into one multicast delegate, and each is called in turn with
            // the same args object.
            add { this.onDrawHandler = (OnDrawHandler)Delegate.Combine(this.onDrawHandler, value); }
            remove { this.onDrawHandler = (OnDrawHandler)Delegate.Remove(this.onDrawHandler, value); }
        }
    }
}
