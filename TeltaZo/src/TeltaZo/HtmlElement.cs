/*
 * Base for parsed nodes: each one enumerates its direct children, and childrenAll builds a
 * pre-order walk of all descendants on that enumeration.
 */
using System.Collections;
using System.Collections.Generic;

namespace TeltaZo
{
    public abstract class HtmlElement : IEnumerable<HtmlElement>
	{
        /// <summary>
        /// Leaf nodes keep this empty sequence.
        /// </summary>
        public virtual IEnumerator<HtmlElement> GetEnumerator()
		{
			yield break;
		}
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		public IEnumerable<HtmlElement> childrenAll
		{
			get 
			{
				foreach(HtmlElement child in this)
				{
					yield return child;
					foreach(HtmlElement subChild in child.childrenAll)
					{
						yield return subChild;
					}
				}
			}
		}
		public abstract string innerHtml{ get; }
		public abstract string html{ get;}
	}

	public class HtmlLiteral : HtmlElement
	{
		/// <summary>
		/// Raw text returned unchanged as html, innerHtml and ToString.
		/// </summary>
		public string _html;
		public override string innerHtml{ get { return _html; } }
		public override string html{ get { return _html; } }
		public override string ToString() { return _html; }
	}
}
