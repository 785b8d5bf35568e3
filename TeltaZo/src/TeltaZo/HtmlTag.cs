/*
 * An HTML element node that has a name, an attribute dictionary and an ordered list of child
 * elements. The html property builds the markup recursively: openTag, then the html of every child
 * joined in order through innerHtml, then closeTag. When autoClosing is set, the open tag ends in
 * "/>" and closeTag is empty, but any children are still written after it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace TeltaZo
{
    public class HtmlTag : HtmlElement
    {

        public Dictionary<string, string> attributes = new Dictionary<string, string>();
        public List<HtmlElement> children = new List<HtmlElement>();
        string _name;

        bool _autoClosing;

        public HtmlTag()
        {

        }

        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public bool autoClosing
        {
            get { return _autoClosing; }
            set { _autoClosing = value; }
        }

        /// <summary>
        /// Enumerates only the direct children, in list order, not the whole subtree.
        /// </summary>
        public override IEnumerator<HtmlElement> GetEnumerator()
        {
            foreach (var item in children)
            {
                yield return item;
            }
        } 

        public override string ToString()
        {
            return name + " (" + children.Count.ToString() + ")";
        }

        public override string innerHtml
        {
            get
            {
                StringBuilder ret = new StringBuilder();
                foreach (var child in children)
                {
                    ret.Append(child.html);
                }
                return ret.ToString();
            }
        }

        /// <summary>
        /// Each attribute becomes a space, key="value" and a trailing space, so {href: x} gives
        /// `&lt;a href="x" &gt;`.
        /// </summary>
        string attributesString
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (var item in attributes)
                {
                    sb.Append(" " + item.Key + "=\"" + item.Value + "\" ");
                }
                return sb.ToString();
            }
        }

        public string openTag
        {
            get
            {
                return autoClosing ? "<" + name + attributesString + "/>" : "<" + name + attributesString + ">";
            }
        }

        public string closeTag
        {
            get
            {
                return autoClosing ? string.Empty : "</" + name + ">";
            }
        }

        public override string html => openTag + innerHtml + closeTag;
    }
}
