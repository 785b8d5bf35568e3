/*
 * Builds and shows a Windows Forms context menu from a list of items and separators, and can also
 * render items as HTML list entries. Show first gives each item whose ItemId is zero a new id
 * above both 8000 and the largest id already set. It then adds one MenuItem per item, with the id
 * in its Tag, and one dash entry per separator. Ids assigned this way are written back into the
 * items, so later calls keep them.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace TeltaZo
{
    public class ContextMenu
    {
        public List<ContextMenuElement> Items = new List<ContextMenuElement>();

        public ContextMenu()
        {

        }

        public void Show()
        {
            System.Windows.Forms.ContextMenu m = new System.Windows.Forms.ContextMenu();

            // calcola il max itemd id per i menu di sistema

            int Start = 8000;

            // Start ends as the larger of 8000 and the highest explicit id. For example, ids 0,
            // 9000, 0 give Start 9000, and the zero ids then become 9004 and 9008.
            foreach (ContextMenuElement c in Items)
            {
                if (c is ContextMenuItem)
                {
                    ContextMenuItem i = (ContextMenuItem)c;
                    if (Start < i.ItemId) Start = i.ItemId;
                }
            }

            // assegna gli item id automatic

            foreach (ContextMenuElement c in Items)
            {
                if (c is ContextMenuItem)
                {
                    ContextMenuItem i = (ContextMenuItem)c;
                    // Only zero counts as unset; negative or repeated explicit ids are left as
                    // they are.
                    if ((i.ItemId == 0)) i.ItemId = (Start += 4);
                }
            }

            // aggiunge i menu item

            foreach (ContextMenuElement c in Items)
            {
                if (c is ContextMenuItem)
                {
                    ContextMenuItem ci = (ContextMenuItem)c;
                    MenuItem Item = new MenuItem();

                    Item.Text = ci.Text;

                    Item.Tag = ci.ItemId;

                    m.MenuItems.Add(Item);

                }
                else if (c is ContextMenuSeparator)
                {
                    // Windows Forms draws a MenuItem whose text is a single dash as a separator
                    // line.
                    MenuItem i = new MenuItem("-");
                    m.MenuItems.Add(i);
                }
            }

            // The menu appears only when the application has an active form; the cursor's screen
            // position is converted to that form's client coordinates.
            Form owner = Form.ActiveForm;
            if (owner != null) m.Show(owner, owner.PointToClient(Cursor.Position));

        }

        public abstract class ContextMenuElement
        {
            private bool visible;

            public ContextMenuElement()
            {
                Visible = true;
            }

            public bool Visible
            {
                get { return visible; }
                set { visible = value; }
            }

            /// <summary>
            /// The base rendering writes nothing, so separators add no HTML and leave the first
            /// flag unchanged.
            /// </summary>
            internal virtual void RenderHtml(StringBuilder sb, ref bool first)
            {

            }
        }

        public class ContextMenuItem : ContextMenuElement
        {

            private int itemId;
            private string text;
            private bool enabled;
            private string onClientClick;

            public ContextMenuItem()
            {
                Enabled = true;
            }

            public ContextMenuItem(string Text, string OnClientClick)
                : this()
            {
                this.Text = Text;
                this.OnClientClick = OnClientClick;
            }

            public int ItemId
            {
                get { return itemId; }
                set { itemId = value; }
            }

            public string Text
            {
                get { return text; }
                set { text = value; }
            }

            public bool Enabled
            {
                get { return enabled; }
                set { enabled = value; }
            }

            public string OnClientClick
            {
                get { return onClientClick; }
                set { onClientClick = value; }
            }

            internal override void RenderHtml(StringBuilder sb, ref bool first)
            {
                // The item renders as disabled when Enabled is false or when it has no
                // OnClientClick. For example, OnClientClick "f()" gives href "javascript:f();",
                // and an empty one gives an empty href.
                bool Enabled = this.Enabled && !string.IsNullOrEmpty(this.OnClientClick);
                string s = string.IsNullOrEmpty(this.OnClientClick) ? string.Empty : string.Concat("javascript:", this.OnClientClick, ";");
                sb.Append(string.Concat(new string[] {
                    "<li class=\"",
                    first ? "first" : string.Empty,
                    (Enabled) ? "" : " disabled",
                    "\"><a id=\"",
                    this.ItemId.ToString(),
                    "\" href=\"",
                    s,
                    "\"><i class=\"material-icons\"></i> ",
                    this.Text,
                    "</a></li>" }));
                // Callers pass the same flag through every item, so only the first rendered item
                // gets the "first" class.
                first = false;
            }
        }

        public class ContextMenuSeparator : ContextMenuElement
        {
            public ContextMenuSeparator()
            {

            }
        }

    }

}
