/*
 * A label that finds link markup in its text and turns each link into an AspectProvider entry.
 * Mouse positions are matched to links through the view info's string blocks and their bounds. A
 * link pressed on mouse down is opened on mouse up, as a process started from the link. Setting
 * Text rebuilds the link list, and the mouse handlers and CreateViewInfo all branch on the same
 * GroupInfo check. GetPreferredSize works out a size from the label's text and padding, then
 * clamps it to two limits.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ViewInfo;
using TeltaZo;

namespace TeltaZo
{
    public class LinkLabelControl : LabelControl
    {
        /// <summary>
        /// linkStartTag and linkEndTag are static, so their values are shared by every instance.
        /// </summary>
        internal static string linkStartTag;
        internal static string linkEndTag;
        /// <summary>
        /// Filled by ParseLinks and read by GetLinkAt. It is created in the constructor so that it
        /// is never null.
        /// </summary>
        private List<BaseLibNet2020.AspectProvider> links;
        /// <summary>
        /// Set on mouse down over a link and cleared on mouse up after the link is opened.
        /// </summary>
        private BaseLibNet2020.AspectProvider pressedLink;
        public LinkLabelControl()
        {
            links = new List<BaseLibNet2020.AspectProvider>();
        }

        internal List<BaseLibNet2020.AspectProvider> Links
        {
            get
            {
                return links;
            }
        }

        internal BaseLibNet2020.AspectProvider PressedLink
        {
            get
            {
                return pressedLink;
            }
            set
            {
                // The value is stored and the follow-up call made only when the pressed link
                // actually changes, so repeated sets of the same link do nothing.
                if (pressedLink != value)
                {
                    pressedLink = value;
                    BaseLibNet2020.ProjectDesigner.SortBookmark(this);
                }
            }
        }

        public override string Text
        {
            get
            {
                return BaseLibNet2020.DeploymentDesigner.SortBookmark(this);
            }

            set
            {
                // Links are re-parsed only when this check passes, and always before the new text
                // is stored.
                if (BaseLibNet2020.RegistryLoader.SortBookmark(this))
                {
                    ParseLinks(value);
                }

                BaseLibNet2020.BitmapCollection.SortBookmark(this, value);
            }
        }

        private void ParseLinks(string text)
        {
            // Under the GroupInfo check the old link list is left as it is.
            if (BaseLibNet2020.GroupInfo.SortBookmark(this))
            {
                return;
            }

            // The list is emptied first because ParseLinksFrom only appends.
            BaseLibNet2020.ProjectFactory.SortBookmark(links);
            ParseLinksFrom(text);
        }

        /// <summary>
        /// Adds one link per call and recurses on the text after its end marker. Parsing stops at
        /// the first occurrence that lacks the start or end marker, or where markerIndex comes
        /// before urlEnd. Links found before that point are kept, and any later ones are dropped.
        /// Each link adds one level of recursion.
        /// </summary>
        private void ParseLinksFrom(string text)
        {
            int linkIndex = BaseLibNet2020.IconCollection.SortBookmark(text, BaseLibNet2020.EmulatorFactory.GetString(0x891));

            if (linkIndex == BaseLibNet2020.ActivityResolver.GetInt32(0x1710))
            {
                return;
            }

            int endIndex = BaseLibNet2020.IconCollection.SortBookmark(text, BaseLibNet2020.EmulatorFactory.GetString(0x89E));

            if (endIndex == BaseLibNet2020.ActivityResolver.GetInt32(0x1714))
            {
                return;
            }

            int urlStart = linkIndex + BaseLibNet2020.DomainProvider.ClosePlugin(BaseLibNet2020.EmulatorFactory.GetString(0x891));
            int markerIndex = BaseLibNet2020.TemplateDictionary.SortBookmark(text, BaseLibNet2020.EmulatorFactory.GetString(0x520), urlStart);
            int urlEnd = BaseLibNet2020.TemplateDictionary.SortBookmark(text, BaseLibNet2020.EmulatorFactory.GetString(0x518), urlStart);

            // Stops when markerIndex is below urlEnd. Neither this link nor anything after it is
            // added.
            if (markerIndex < urlEnd)
            {
                return;
            }

            // The third argument is the url length. With urlStart 16 and urlEnd 40 it is 24.
            string url = BaseLibNet2020.SolutionAttribute.SortBookmark(text, urlStart, urlEnd - urlStart);
            // The caption runs from an offset past urlEnd up to endIndex, less a second resolved
            // offset.
            string caption = BaseLibNet2020.SolutionAttribute.SortBookmark(text, urlEnd + BaseLibNet2020.ActivityResolver.GetInt32(0x1718), endIndex - urlEnd - BaseLibNet2020.ActivityResolver.GetInt32(0x171C));
            AddLink(url, caption, BaseLibNet2020.ActivityResolver.GetInt32(0x1720) != 0);

            // The remainder starts after this link's end marker, so a marker belonging to this
            // link is never matched again.
            ParseLinksFrom(BaseLibNet2020.DirectoryTree.SortBookmark(text, endIndex + BaseLibNet2020.DomainProvider.ClosePlugin(BaseLibNet2020.EmulatorFactory.GetString(0x89E))));
        }

        private void AddLink(string url, string caption, bool flag)
        {
            BaseLibNet2020.AspectProvider link = new BaseLibNet2020.AspectProvider(caption, url, flag);
            BaseLibNet2020.BuilderToken.SortBookmark(links, link);
        }

        /// <summary>
        /// The view info type follows the same GroupInfo check that makes the mouse handlers return
        /// early.
        /// </summary>
        protected override BaseStyleControlViewInfo CreateViewInfo()
        {
            if (BaseLibNet2020.GroupInfo.SortBookmark(this))
            {
                return BaseLibNet2020.ComponentOptions.SortBookmark(this);
            }

            return BaseLibNet2020.ActivitySettings.SortBookmark(this);
        }

        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            // The base mouse handling call runs first, even when the GroupInfo check makes the
            // rest return early.
            BaseLibNet2020.PathFactory.SortBookmark(this, e);

            if (BaseLibNet2020.GroupInfo.SortBookmark(this))
            {
                return;
            }

            if (BaseLibNet2020.RegistryLoader.SortBookmark(this))
            {
                UpdateCursor(e);
            }
        }

        private void UpdateCursor(System.Windows.Forms.MouseEventArgs e)
        {
            // Picks one cursor when a link lies under the pointer and the other cursor otherwise.
            if (GetLinkAt(e) != null)
            {
                BaseLibNet2020.ServerSite.SortBookmark(BaseLibNet2020.FunctionContext.SortBookmark());
                return;
            }

            BaseLibNet2020.ServerSite.SortBookmark(BaseLibNet2020.FormDictionary.SortBookmark());
        }

        /// <summary>
        /// Returns the first entry in Links whose text matches the text under the pointer, or null.
        /// The empty string from GetLinkTextAt stands for "no text here", so the list is skipped.
        /// </summary>
        private BaseLibNet2020.AspectProvider GetLinkAt(System.Windows.Forms.MouseEventArgs e)
        {
            string linkText = GetLinkTextAt(e);

            if (!BaseLibNet2020.PcitureToken.SortBookmark(linkText, string.Empty))
            {
                List<BaseLibNet2020.AspectProvider>.Enumerator enumerator = BaseLibNet2020.ReferenceAttribute.SortBookmark(Links);
                try
                {
                    while (BaseLibNet2020.ActivatorEditor.SortBookmark(ref enumerator))
                    {
                        BaseLibNet2020.AspectProvider link = BaseLibNet2020.MenuManager.SortBookmark(ref enumerator);

                        if (BaseLibNet2020.MenuItemProvider.SortBookmark(link.SortBookmark, linkText))
                        {
                            return link;
                        }
                    }
                }
                finally
                {
                    // The enumerator is disposed in finally, so an early return from inside the
                    // loop still releases it.
                    enumerator.Dispose();
                }
            }

            return null;
        }

        /// <summary>
        /// The view info's string blocks and their bounds are fetched by member name with
        /// BindingFlags. The two lists are read as parallel, so bounds[i] is the area of blocks[i].
        /// The first rectangle that contains the mouse point gives the text of its block. If none
        /// matches, the result is the empty string.
        /// </summary>
        private string GetLinkTextAt(System.Windows.Forms.MouseEventArgs e)
        {
            List<DevExpress.Utils.Text.Internal.StringBlock> blocks = BaseLibNet2020.PageOptions.SortBookmark(BaseLibNet2020.ToolboxSerializer.SortBookmark(BaseLibNet2020.XmlFileDesigner.SortBookmark(BaseLibNet2020.MethodInvoker.ClosePlugin(BaseLibNet2020.ViewStack.SortBookmark(BaseLibNet2020.ReferenceScope.SortBookmark(this))), BaseLibNet2020.EmulatorFactory.GetString(0x8AD), (System.Reflection.BindingFlags)BaseLibNet2020.ActivityResolver.GetInt32(0x1724)), BaseLibNet2020.ViewStack.SortBookmark(BaseLibNet2020.ReferenceScope.SortBookmark(this)), BaseLibNet2020.VectorInvoker.nextColor));
            List<System.Drawing.Rectangle> bounds = BaseLibNet2020.TreeNodeManager.SortBookmark(BaseLibNet2020.ToolboxSerializer.SortBookmark(BaseLibNet2020.XmlFileDesigner.SortBookmark(BaseLibNet2020.MethodInvoker.ClosePlugin(BaseLibNet2020.ViewStack.SortBookmark(BaseLibNet2020.ReferenceScope.SortBookmark(this))), BaseLibNet2020.EmulatorFactory.GetString(0x8BA), (System.Reflection.BindingFlags)BaseLibNet2020.ActivityResolver.GetInt32(0x1728)), BaseLibNet2020.ViewStack.SortBookmark(BaseLibNet2020.ReferenceScope.SortBookmark(this)), BaseLibNet2020.VectorInvoker.nextColor));

            int index = BaseLibNet2020.ActivityResolver.GetInt32(0x172C);
            while (index < BaseLibNet2020.FunctionResolver.SortBookmark(bounds))
            {
                System.Drawing.Rectangle rectangle = BaseLibNet2020.PluginSite.SortBookmark(bounds, index);

                if (BaseLibNet2020.ReferenceLayout.SortBookmark(ref rectangle, BaseLibNet2020.TreeNodeStream.SortBookmark(e)))
                {
                    return BaseLibNet2020.MemoryConverter.SortBookmark(BaseLibNet2020.IconType.SortBookmark(blocks, index));
                }

                index += BaseLibNet2020.ActivityResolver.GetInt32(0x1730);
            }

            return string.Empty;
        }

        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            BaseLibNet2020.PaneManager.SortBookmark(this, e);

            if (BaseLibNet2020.GroupInfo.SortBookmark(this))
            {
                return;
            }

            if (BaseLibNet2020.RegistryLoader.SortBookmark(this))
            {
                // Only a press over a link changes PressedLink. A press elsewhere leaves any
                // earlier pressed link in place.
                BaseLibNet2020.AspectProvider link = GetLinkAt(e);
                if (link != null)
                {
                    PressedLink = link;
                }
            }
        }

        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            BaseLibNet2020.CommandScope.SortBookmark(this, e);

            if (BaseLibNet2020.GroupInfo.SortBookmark(this))
            {
                return;
            }

            // The link is opened before PressedLink is cleared, because OpenPressedLink reads
            // PressedLink.
            if (PressedLink != null)
            {
                OpenPressedLink();
                // A flag on the link is set before the reference is cleared, so the link object
                // keeps that state after release.
                PressedLink.SortBookmark = BaseLibNet2020.ActivityResolver.GetInt32(0x1734) != 0;
                PressedLink = BaseLibNet2020.StreamToken.nextColor;
            }
        }

        private void OpenPressedLink()
        {
            // A failure to start the process is caught and passed to a dialog call with the
            // exception, so clicking a bad link does not reach the mouse handler's caller.
            try
            {
                System.Diagnostics.Process process = BaseLibNet2020.QueueType.SortBookmark(BaseLibNet2020.QueueOptions.SortBookmark(PressedLink.ClosePlugin));
            }
            catch (Exception ex)
            {
                System.Windows.Forms.DialogResult result = BaseLibNet2020.BookmarkType.SortBookmark(BaseLibNet2020.DeviceSerializer.SortBookmark(ex));
            }
        }

        public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
        {
            // In the first mode checked here, a proposed dimension equal to a resolved value is
            // replaced before measuring. In the second mode, the proposed width is replaced when
            // it matches either of two resolved values.
            DevExpress.XtraEditors.LabelAutoSizeMode mode = BaseLibNet2020.BuilderContext.SortBookmark(this);
            if ((int)mode == BaseLibNet2020.ActivityResolver.GetInt32(0x1738))
            {
                if (BaseLibNet2020.ActionFactory.SortBookmark(ref proposedSize) == BaseLibNet2020.ActivityResolver.GetInt32(0x173C))
                {
                    BaseLibNet2020.Reference.SortBookmark(ref proposedSize, BaseLibNet2020.ActivityResolver.GetInt32(0x1740));
                }

                if (BaseLibNet2020.EditorToken.SortBookmark(ref proposedSize) == BaseLibNet2020.ActivityResolver.GetInt32(0x1744))
                {
                    BaseLibNet2020.PluginEventArgs.SortBookmark(ref proposedSize, BaseLibNet2020.ActivityResolver.GetInt32(0x1748));
                }
            }
            else if ((int)mode == BaseLibNet2020.ActivityResolver.GetInt32(0x174C))
            {
                if (BaseLibNet2020.ActionFactory.SortBookmark(ref proposedSize) == BaseLibNet2020.ActivityResolver.GetInt32(0x1750) || BaseLibNet2020.ActionFactory.SortBookmark(ref proposedSize) == BaseLibNet2020.ActivityResolver.GetInt32(0x1754))
                {
                    BaseLibNet2020.Reference.SortBookmark(ref proposedSize, BaseLibNet2020.ConditionLayout.SortBookmark(this));
                }
            }

            BaseLibNet2020.IconDictionary.SortBookmark(BaseLibNet2020.ReferenceScope.SortBookmark(this));

            // The text size is measured against the proposed width, and the padding is then added
            // to it.
            System.Drawing.Size size = BaseLibNet2020.WindowDesigner.SortBookmark(BaseLibNet2020.ReferenceScope.SortBookmark(this), BaseLibNet2020.ProjectEventArgs.SortBookmark(BaseLibNet2020.ReferenceScope.SortBookmark(this), BaseLibNet2020.DiskOptions.SortBookmark(BaseLibNet2020.ReferenceScope.SortBookmark(this)), BaseLibNet2020.ActivityResolver.GetInt32(0x1758) != 0, mode, BaseLibNet2020.ActionFactory.SortBookmark(ref proposedSize)));

            int width = BaseLibNet2020.ActionFactory.SortBookmark(ref size);
            System.Windows.Forms.Padding padding = BaseLibNet2020.AddinStack.SortBookmark(this);
            int paddingLeft = BaseLibNet2020.MenuItemDesigner.SortBookmark(ref padding);
            padding = BaseLibNet2020.AddinStack.SortBookmark(this);
            // Both horizontal padding sides are added to the width. With width 100 and padding 3
            // on each side the width becomes 106. The height gets its two vertical sides in the
            // same way below.
            BaseLibNet2020.Reference.SortBookmark(ref size, width + (paddingLeft + BaseLibNet2020.ControlList.SortBookmark(ref padding)));

            int height = BaseLibNet2020.EditorToken.SortBookmark(ref size);
            padding = BaseLibNet2020.AddinStack.SortBookmark(this);
            int paddingTop = BaseLibNet2020.BuilderDesigner.SortBookmark(ref padding);
            padding = BaseLibNet2020.AddinStack.SortBookmark(this);
            BaseLibNet2020.PluginEventArgs.SortBookmark(ref size, height + (paddingTop + BaseLibNet2020.LineTable.SortBookmark(ref padding)));

            // Clamping runs before the mode choice, so every return path uses the clamped height.
            size = ClampSize(size);

            if ((int)mode == BaseLibNet2020.ActivityResolver.GetInt32(0x175C))
            {
                // Two of the modes keep the proposed width and take only the measured height. One
                // mode returns the full measured size, and any other mode passes the size to the
                // final call.
                return new System.Drawing.Size(BaseLibNet2020.ActionFactory.SortBookmark(ref proposedSize), BaseLibNet2020.EditorToken.SortBookmark(ref size));
            }
            else if ((int)mode == BaseLibNet2020.ActivityResolver.GetInt32(0x1760))
            {
                return size;
            }
            else if ((int)mode == BaseLibNet2020.ActivityResolver.GetInt32(0x1764))
            {
                return new System.Drawing.Size(BaseLibNet2020.ActionFactory.SortBookmark(ref proposedSize), BaseLibNet2020.EditorToken.SortBookmark(ref size));
            }

            return BaseLibNet2020.LineInfo.SortBookmark(this, size);
        }

        /// <summary>
        /// The first limit is applied to each dimension only when that dimension is above a
        /// resolved threshold. The second limit is applied to both dimensions unconditionally. Each
        /// limit is read again before each use.
        /// </summary>
        private System.Drawing.Size ClampSize(System.Drawing.Size size)
        {
            System.Drawing.Size limit = BaseLibNet2020.ControlTree.SortBookmark(this);

            if (BaseLibNet2020.ActionFactory.SortBookmark(ref limit) > BaseLibNet2020.ActivityResolver.GetInt32(0x1768))
            {
                limit = BaseLibNet2020.ControlTree.SortBookmark(this);
                BaseLibNet2020.Reference.SortBookmark(ref size, BaseLibNet2020.BuilderScope.SortBookmark(BaseLibNet2020.ActionFactory.SortBookmark(ref limit), BaseLibNet2020.ActionFactory.SortBookmark(ref size)));
            }

            limit = BaseLibNet2020.ControlTree.SortBookmark(this);
            if (BaseLibNet2020.EditorToken.SortBookmark(ref limit) > BaseLibNet2020.ActivityResolver.GetInt32(0x176C))
            {
                limit = BaseLibNet2020.ControlTree.SortBookmark(this);
                BaseLibNet2020.PluginEventArgs.SortBookmark(ref size, BaseLibNet2020.BuilderScope.SortBookmark(BaseLibNet2020.EditorToken.SortBookmark(ref limit), BaseLibNet2020.EditorToken.SortBookmark(ref size)));
            }

            limit = BaseLibNet2020.PathSet.SortBookmark(this);
            BaseLibNet2020.Reference.SortBookmark(ref size, BaseLibNet2020.MenuItemCollection.SortBookmark(BaseLibNet2020.ActionFactory.SortBookmark(ref limit), BaseLibNet2020.ActionFactory.SortBookmark(ref size)));

            limit = BaseLibNet2020.PathSet.SortBookmark(this);
            BaseLibNet2020.PluginEventArgs.SortBookmark(ref size, BaseLibNet2020.MenuItemCollection.SortBookmark(BaseLibNet2020.EditorToken.SortBookmark(ref limit), BaseLibNet2020.EditorToken.SortBookmark(ref size)));

            return size;
        }

        /// <summary>
        /// The view info this label uses, as returned for the control.
        /// </summary>
        protected LinkLabelControlViewInfo ViewInfo
        {
            get
            {
                return BaseLibNet2020.ProcessInvoker.SortBookmark(BaseLibNet2020.ToolboxType.SortBookmark(this));
            }
        }
    }
}
