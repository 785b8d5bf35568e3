/*
 * Parses an HTML string into a tree of HtmlTag and HtmlLiteral nodes kept as the document's
 * top-level children. Parse first shrinks each comment to its newlines. It then scans the text one
 * character at a time, gathering text into a pending literal and handing each '<' to ReadElement,
 * which uses ReadTagName and ReadAttribute on a shared index passed by ref. Open tags wait on a
 * stack until a closing tag pops them into their parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace TeltaZo
{
    public class HtmlDocument : IEnumerable<HtmlElement>
	{
		private List<HtmlElement> _children = new List<HtmlElement>();
		
		public HtmlDocument(string html)
		{
			Parse(html);
		}
		/// <summary>
		/// Replaces a comment with one '\n' per Environment.NewLine in its body, so error line
		/// numbers still match the source; a body with two line breaks splits into three parts and
		/// yields "\n\n".
		/// </summary>
		private static string KeepCommentLines(Match match)
		{
			string comment	=match.Groups[1].Value;
			int lines		=comment.Split(new string[]{Environment.NewLine}, StringSplitOptions.None).Length-1;
			if(lines<=0) return string.Empty;
			return new string('\n', lines);
		}
		private void Parse(string html)
		{
			int lineNumber	=0;
			int columnNumber=0;
			// Singleline lets '.' cross line breaks, and the lazy '.*?' ends each match at the
			// first "-->".
			html    =Regex.Replace(html, @"<!--(.*?)-->", KeepCommentLines, RegexOptions.Singleline);
			_children.Clear();
			// Tags whose closing tag is not yet read; the top is the parent for new children.
			Stack<HtmlTag> stack		=new Stack<HtmlTag>();
			// Text between tags, flushed as an HtmlLiteral before any tag is handled so that text
			// order is kept.
			string literal				=string.Empty;
			try
			{
				for(int i=0;i<html.Length;i++)
				{
					char c			=html[i];
					columnNumber	++;
					switch(c)
					{
						case '\n':
							lineNumber++; columnNumber=0;
							literal+=c.ToString();
							break;
						case '<':
						{
							bool autoClosing;
							// A closing tag: skip to its '>', pop the innermost open tag whatever
							// name is written, and attach it to the next open tag or to the top
							// level.
							if(html[i+1]=='/')
							{
								i++; while(html[i]!='>') i++;
								HtmlTag openTag=stack.Pop();
								if(!StringUti.IsNull(literal))
								{
									openTag.children.Add(new HtmlLiteral{_html=literal});
									literal=string.Empty;
								}
								if(stack.Count>0) stack.Peek().children.Add(openTag);
								else _children.Add(openTag);
								break;
							}
							if(!StringUti.IsNull(literal))
							{
								if(stack.Count>0) stack.Peek().children.Add(new HtmlLiteral{_html=literal});
								else _children.Add(new HtmlLiteral{_html=literal});
								literal=string.Empty;
							}
							// ReadElement leaves i on the last character it consumed, so the
							// loop's i++ resumes after the tag.
							HtmlElement element=ReadElement(html, ref i, out autoClosing);
							if(element!=null)
							{
								// A null result means a comment and adds nothing; self-closing
								// elements are attached at once, others are pushed.
								if(autoClosing)
								{
									if(element is HtmlTag) ((HtmlTag)element).autoClosing=true;
									if(stack.Count>0) stack.Peek().children.Add(element);
									else _children.Add(element);
								}
								else stack.Push((HtmlTag)element);
							}
							break;
						}
						default :
							literal+=c.ToString();
							break;
					}													
				}
				// Trailing text joins the innermost unclosed tag, then unclosed tags are nested
				// into each other as if closed.
				if(stack.Count>0 && !StringUti.IsNull(literal))
				{
					stack.Peek().children.Add(new HtmlLiteral{_html=literal}); literal=string.Empty;
				}
				while(stack.Count>0) 
				{
					HtmlTag child=stack.Pop();
					if(stack.Count>0) stack.Peek().children.Add(child);
					else _children.Add(child);
				}
				if(!StringUti.IsNull(literal)) _children.Add(new HtmlLiteral{_html=literal});
			}
			catch(Exception ex)
			{
				throw new HtmlDocumentException(string.Format("解析HTML发生错误({0})，发生在第{1}行，第{2}列",ex.Message,lineNumber+1,columnNumber+1)){line=lineNumber};
			}			
		}
		private HtmlElement ReadElement(string html, ref int i, out bool autoClosing)
		{
			autoClosing=false;
			string tagname=ReadTagName(html, ref i);
			// img, meta and link stay raw text from '<' to the next '>'; start backs up over the
			// name and the '<'.
			if(tagname=="img" || tagname=="meta" || tagname=="link")
			{
				int start=i-tagname.Length-1;
				int end=html.IndexOf(">", i+1);
				if(end>0)
				{
					autoClosing=true;
					i=end;
					return new HtmlLiteral{_html=html.Substring(start, end-start+1)};
				}
			}
			if(tagname=="!--")
			{
				while(i<html.Length)
				{
					if(html[i]=='-')
					{
						if(i<html.Length-2)
						if(html[i+1]=='-')
						if(html[i+2]=='>')
						{
							i+=2; break;
						}
					}
					i++;
				}
				return null;
			}
			HtmlTag tag		=new HtmlTag();
			tag.name=tagname;
			// Style content is copied verbatim up to "</style>" so that CSS isn't read as
			// attributes; i stops one before the closing tag so Parse sees its '<'.
			if(tagname=="style")
			{
				string closeTag="</"+tagname+">";
				int closeTagStartIndex=html.IndexOf(closeTag, i+1);
				if(closeTagStartIndex>0)
				{
					int contentStart=html.IndexOf(">", i)+1;
					tag.children.Add(new HtmlLiteral{_html=html.Substring(contentStart, closeTagStartIndex-contentStart)});
					i=closeTagStartIndex-1;
				}
				return tag;
			}
			while(true)
			{
				switch(html[i])
				{
					case ' ':
						ReadAttribute(html, ref i, tag);
						break;
					case '/':
						if(html[i+1]!='>') throw new Exception("无效的Html标签");
						i++; autoClosing=true;
						return tag;
					case '>':
						// br ending in '>' still counts as closed; any other tag opens a scope.
						autoClosing=(tag.name=="br");
						return tag;
					default:
						ReadAttribute(html, ref i, tag);
						break;
				}
			}
		}
		/// <summary>
		/// Stops with i on the space, '/' or '&gt;' after the name; a '(' makes everything up to
		/// "/&gt;" or the end part of the name.
		/// </summary>
		private string ReadTagName(string html, ref int i)
		{
			string value	=string.Empty;
			i=i+1;
			while(i<html.Length)
			{
				char c=html[i];
				switch(c)
				{
					case ' ':
					case '/':
					case '>' : return value;
					case '(':
						value+=c.ToString(); i=i+1;
						while(i<html.Length)
						{
							c=html[i];
							if(c=='/')
							{
								if(html[i+1]=='>') return value;
								value+=c.ToString();
							}
							else value+=c.ToString();
							i=i+1;
						}
						return value;
					default:
						value+=c.ToString(); i=i+1; break;
				}
			}
			throw new Exception("Xml格式发生错误");
		}
		/// <summary>
		/// quote stays '.' until an '=' is followed by a quote; staticreading is true while name
		/// characters are gathered.
		/// </summary>
		private void ReadAttribute(string html, ref int i, HtmlTag current)
		{
			string name				=string.Empty;
			StringBuilder value		=new StringBuilder();
			char quote				='.';
			bool staticreading		=false;
			i=i+1;
			while(i<html.Length)
			{
				char c=html[i];
				switch(c)
				{
					case ' ':
						if(!staticreading || StringUti.IsNull(name))
						{
							value.Append(c);
							break;
						}
						else return;
					case '>': 
						return;
					case '=':
						if(staticreading && !StringUti.IsNull(name))
						{
							if(StringUti.IsNull(name) || quote!='.') throw new Exception("Xml格式发生错误，发生位置在'='");
							quote=html[++i];
							if(quote!='\'' && quote!='\"') throw new Exception("Xml格式发生错误，标志‘=’后必须是引号");
							staticreading=false;
						}
						else value.Append(c);
						break;
					case '"':
					case '\'':
						if(quote=='.') value.Append(c);
						else 
						{
							if(c!=quote) value.Append(c);
							else
							{				
								// A repeated name overwrites the earlier value, matched
								// case-insensitively through ToLower.
								current.attributes[name.ToLower()]=value.ToString();
								i=i+1; return;
							}				
						} 
						staticreading=false;
						break;
					default :
						if(value.Length==0 && quote=='.')  if(c==' ' || c=='/') return;
						if(quote!='.') value.Append(c);
						else
						{
							if(staticreading || (c!=' ' && c!='\r' && c!='\n'))
							{
								name+=c.ToString(); staticreading=true;
							}
						}
						break;
				}
				i=i+1;
			}
			throw new Exception("Xml格式发生错误");
		}
		public IEnumerator<HtmlElement> GetEnumerator()
		{
			foreach(HtmlElement i in _children) yield return i;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			foreach(HtmlElement i in _children) yield return i;
		}

		/// <summary>
		/// Pre-order walk: each node comes before its descendants.
		/// </summary>
		public IEnumerable<HtmlElement> childrenAll
		{
			get 
			{
				foreach(HtmlElement child in _children)
				{
					yield return child;
					foreach(HtmlElement subChild in child.childrenAll)
					{
						yield return subChild;
					}
				}
			}
		}
	}
}
