/*
 * Expands a template language embedded in HTML into plain HTML. The constructor wraps the text in
 * a body element when needed and resolves each join block to one language. Parse copies ordinary
 * text and tags through and turns a self-closed "<$Call(args)/>" into the string that
 * ParseFunction computes. It collects a "<$name ...>...</$name>" block whole for the vtable,
 * htable, repeat and if handlers, which re-enter Parse on their inner parts. Values come only from
 * the six caller events, and a Shared object lets several parsers continue one paragraph
 * numbering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Collections;
using BelleLio;
using System.Xml;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Runtime.InteropServices;

namespace TeltaZo.Pdf
	{
	/// <summary>
	/// Holds the template with its css and js and gives the result through html, uri and ToString.
	/// Each read of html runs the whole expansion again.
	/// </summary>
	public class HtmlParser:IDisposable, ICloneable<HtmlParser>
		{
		#region Events

		#region VariableArgs

		/// <summary>
		/// Carries one variable lookup to onVariable handlers: the parser sets name, and value
		/// stays null until a handler fills it. A null value means the variable is unresolved.
		/// </summary>
		public class VariableArgs:EventArgs
			{
			public string name;
			public string value;

			public VariableArgs()
				{ }

			/// <summary>
			/// Fills value from the current record's field of the same name. It does nothing and
			/// returns false when value is already set, so with several handlers subscribed the
			/// first one that succeeds wins. At end of records, or when the field is missing, it
			/// also returns false; a null field gives an empty string.
			/// </summary>
			public bool SetValue(RecordInterface ri)
				{
				if(value != null || StringUti.IsNull(name))
					return false;

				if(ri.Eof || !ri.FieldExists(name))
					return false;

				object o = ri.GetField(name);
				value = o == null ? "" : o.ToString();
				return true;
				}

			/// <summary>
			/// Fills value from a member of o. prefix is put before each attribute name before that
			/// name is compared with name, and toHtml escapes plain values with StringUti.ToHtml.
			/// </summary>
			public bool SetValue(object o, string prefix=null, bool toHtml=false)
				{
				return SetValue(name, o, ref value, prefix, toHtml);
				}

			/// <summary>
			/// Matches name against members in two passes: first NameAttribute or TextAttribute
			/// (Name is checked first on each member), then SerializeAttribute. A Name or Text
			/// match on any member therefore beats a Serialize match.
			/// </summary>
			private static bool SetValue(string name, object o, ref string value, string prefix=null, bool previousVariable=false)
				{
				if(o == null || value != null || StringUti.IsNull(name))
					return false;

				MemberInfo fi = null;
				Type type = o.GetType();

				if(fi == null)
					{
					foreach(MemberInfo mi in ReflectUti.EnumFields(type, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy, true))
						{
						string s = null;

						if(s == null)
							{
							NameAttribute na = ReflectUti.Attribute<NameAttribute>(mi);
							if(na != null)
								s = prefix + na.name;
							}

						if(s == null)
							{
							TextAttribute ta = ReflectUti.Attribute<TextAttribute>(mi);
							if(ta != null)
								s = prefix + ta.text;
							}

						if(s != null)
							{
							if(s == name)
								{
								fi = mi;
								break;
								}
							}
						}
					}

				if(fi == null)
					{
					foreach(MemberInfo mi in ReflectUti.EnumFields(type, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy, true))
						{
						string s = null;

						if(s == null)
							{
							SerializeAttribute sa = ReflectUti.Attribute<SerializeAttribute>(mi);
							if(sa != null)
								s = prefix + sa.name;
							}

						if(s != null)
							{
							if(s == name)
								{
								fi = mi;
								break;
								}
							}
						}
					}

				if(fi != null)
					{
					// Enums become their name, double and decimal use US formatting, and bool
					// becomes lowercase text. Only the remaining types are HTML-escaped on
					// request. A null member gives an empty string and still counts as found.
					object x = ReflectUti.GetValue(fi, o);
					if(x != null)
						{
						if(ReflectUti.FieldType(fi).IsEnum)
							value = ReflectUti.EnumToName(x);
						else if(ReflectUti.FieldType(fi) == typeof(double))
							value = CultureUti.ToStringUSA((double)x);
						else if(ReflectUti.FieldType(fi) == typeof(decimal))
							value = CultureUti.ToStringUSA((decimal)x);
						else if(ReflectUti.FieldType(fi) == typeof(bool))
							value = (bool)x ? "true" : "false";
						else
							value = previousVariable ? StringUti.ToHtml(x.ToString(), true) : x.ToString();
						}
					else
						value = "";
					return true;
					}

				// With no attribute match, a dotted name is split at its first dot. The part
				// before the dot is looked up by member name, not by attribute, and the rest
				// resolves on that member's value without prefix or escaping. "Address.City" reads
				// member Address and resolves "City" on it; a null Address returns false.
				int dotPos = name.IndexOf('.');
				if(dotPos >= 0)
					{
					string fieldName = name.Substring(0, dotPos);
					MemberInfo mi = ReflectUti.FindField(type, fieldName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
					if(mi != null)
						return SetValue(name.Substring(dotPos+1), ReflectUti.GetValue(mi,o), ref value);
					}

				return false;
				}
			}
		#endregion

		#region TableArgs

		/// <summary>
		/// Carries one table request to onTable handlers: name and vParams (the block's attributes)
		/// come in, and the handler adds records through NewRow, AddObject or AddEnumerable.
		/// </summary>
		public class TableArgs:EventArgs
			{
			/// <summary>
			/// One record as a flat map from field name to value; nested members appear under
			/// dotted keys such as "Parent.Child".
			/// </summary>
			public class Row
				{
				public Dictionary<string, object> vFields = new Dictionary<string, object>();

				public Row()
					{ }

				public object this[string index]
					{
					get
						{
						// A missing field reads as an empty string, not null, so the table
						// builders can format and compare it without a null check.
						return vFields.ContainsKey(index) ? vFields[index] : string.Empty;
						}
					set
						{
						vFields[index] = value;
						}
					}

				public void Set(object o, string prefix=null)
					{
					List<object> alreadyVisitedOs = new List<object>();
					Set(o, prefix, alreadyVisitedOs);
					}

				/// <summary>
				/// Walks the members of o recursively. alreadyVisitedOs stops reference cycles;
				/// List.Contains compares with Equals, so an object equal to one already walked is
				/// skipped too.
				/// </summary>
				private void Set(object o, string prefix, List<object> alreadyVisitedOs)
					{
					if(o == null || alreadyVisitedOs.Contains(o))
						return;

					alreadyVisitedOs.Add(o);

					foreach(MemberInfo mi in ReflectUti.EnumFields(o.GetType(), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy, true))
						{
						VisibleAttribute va = ReflectUti.Attribute<VisibleAttribute>(mi);
						if(va != null && !va.visible)
							continue;

						NameAttribute na = ReflectUti.Attribute<NameAttribute>(mi);
						TextAttribute ta = ReflectUti.Attribute<TextAttribute>(mi);
						SerializeAttribute sa = ReflectUti.Attribute<SerializeAttribute>(mi);

						// Only members with a Name, Text or Serialize attribute become fields, and
						// a VisibleAttribute set to false excludes a member before that check.
						if(na != null || ta != null || sa != null)
							{
							string fieldName = ReflectUti.Name(mi, prefix);
							if(StringUti.IsNull(fieldName))
								continue;

							Type fieldType = ReflectUti.FieldType(mi);
							object fieldValue = ReflectUti.GetValue(mi, o);

							if(fieldValue != null)
								{
								// A non-native value is stored itself only when it is an Angle (as
								// degrees) or an ISerializableAsValue. In every case its own
								// members are then added under fieldName plus a dot. Native values
								// are stored unless ReflectUti.IsNull rejects them.
								if(!ReflectUti.IsNative(fieldType))
									{
									if(fieldValue is Angle)
										vFields[fieldName] = ((Angle)fieldValue).deg;
									else if(fieldValue is ISerializableAsValue)
										vFields[fieldName] = ((ISerializableAsValue)fieldValue).SerializableValue;

									Set(fieldValue, fieldName + ".", alreadyVisitedOs);
									}
								else
									{
									if(!ReflectUti.IsNull(fieldValue))
										vFields[fieldName] = fieldValue;
									}
								}
							}
						}
					}
				}

			public string name;
			public Dictionary<string, string> vParams = new Dictionary<string, string>();

			internal List<Row> vRows = new List<Row>();

			public TableArgs()
				{ }

			public Row NewRow()
				{
				Row row = new Row();
				vRows.Add(row);
				return row;
				}

			/// <summary>
			/// Index is set before the object's fields, so it is 1-based: the third object added
			/// gets 3. A member named Index would overwrite it.
			/// </summary>
			public Row AddObject(object o, string prefix=null)
				{
				Row row = NewRow();
				row["Index"] = vRows.Count;
				row.Set(o, prefix);
				return row;
				}

			public void AddEnumerable(IEnumerable o, string prefix=null)
				{
				foreach(object ob in o)
					AddObject(ob, prefix);
				}
			}
		#endregion

		#region IfArgs

		/// <summary>
		/// answer stays null when no handler decides, which lets OnExpressionField fall back to
		/// onVariable.
		/// </summary>
		public class IfArgs:EventArgs
			{
			public string condition;
			public bool? answer;

			public IfArgs()
				{ }
			}
		#endregion

		#region RepeatArgs

		/// <summary>
		/// index counts calls from 0. RepeatFunc resets eof to true before each call, so a handler
		/// must set it to false to get another copy.
		/// </summary>
		public class RepeatArgs:EventArgs
			{
			public string name;
			public int index;
			public bool eof;

			public RepeatArgs()
				{ }
			}
		#endregion

		#region InlineImageArgs

		/// <summary>
		/// A handler sets value to the image. Unless notDispose is set, InlineImage disposes the
		/// image after encoding it.
		/// </summary>
		public class InlineImageArgs:EventArgs
			{
			public string name;
			public Image value;
			public bool notDispose;

			public InlineImageArgs()
				{ }
			}
		#endregion

		#region CommandArgs

		/// <summary>
		/// Sent for any function name that is not built in; a handler claims the call by setting a
		/// non-null result.
		/// </summary>
		public class CommandArgs:EventArgs
			{
			public string command;
			public List<string> args;
			public string result;

			public CommandArgs()
				{ }
			}
		#endregion

		#region Shared

		/// <summary>
		/// Numbering state shared by every parser built with the same instance: vId holds the
		/// current counter at each Paragraph level, outermost first.
		/// </summary>
		public class Shared
			{
			internal List<int> vId;

			public Shared()
				{ }
			}
		#endregion

		public delegate void VariableEvent(object sender, VariableArgs e);
		public delegate void TableEvent(object sender, TableArgs e);
		public delegate void IfEvent(object sender, IfArgs e);
		public delegate void RepeatEvent(object sender, RepeatArgs e);
		public delegate void InlineImageEvent(object sender, InlineImageArgs e);
		public delegate void CommandEvent(object sender, CommandArgs e);

		#endregion

		private string vHtml;
		private string vUri;
		private Shared vShared;
		public double scale = 1;
		private string vCss;
		private string vJs;
		private readonly object vCustomData;
		/// <summary>
		/// Default height passed to Formula when the call gives no height argument.
		/// </summary>
		public float formulaFontHeight = 50;

		/// <summary>
		/// Lookup table handed to MathUti.ScaleValue by three-argument Round and RoundCulture and
		/// by table cell formatting; when it is null the scale is 1.
		/// </summary>
		private Dictionary<object, double> vScaleTable;

		private VariableEvent vVariable;
		private TableEvent vTable;
		private IfEvent vIf;
		private RepeatEvent vRepeat;
		private InlineImageEvent vInlineImage;
		private CommandEvent vCommand;

		private HtmlParser()
			{ }

		/// <summary>
		/// Without a Shared instance, every Paragraph call throws.
		/// </summary>
		public HtmlParser(string html, string css=null, string js=null, object customData=null):this(null, html, css, js, customData)
			{ }

		/// <summary>
		/// Only the exact, case-sensitive text "&lt;body&gt;" prevents the wrapping. Join blocks
		/// are resolved here once, before any parse.
		/// </summary>
		public HtmlParser(Shared global, string html, string css=null, string js=null, object customData=null)
			{
			this.vHtml = html;
			this.vCss = css;
			this.vJs = js;
			this.vCustomData = customData;
			this.vShared = global;

			if(!vHtml.Contains("<body>"))
				vHtml = "<body>" + vHtml + "</body>";

			AddIndexFiles();
			}

		/// <summary>
		/// One generator shared by all instances, used to vary temporary file names.
		/// </summary>
		private static Random vRandom = new Random();

		public void Dispose()
			{
			Close();
			}

		public string css
			{
			get { return vCss; }
			internal set { vCss = value; }
			}

		public string js
			{
			get { return vJs; }
			internal set { vJs = value; }
			}

		public object customData
			{
			get { return vCustomData; }
			}

		public Dictionary<object, double> vScale
			{
			get
				{
				return vScaleTable;
				}
			set
				{
				vScaleTable = value;
				}
			}

		public event VariableEvent onVariable
			{
			add { vVariable += value; }
			remove { vVariable -= value; }
			}

		public event TableEvent onTable
			{
			add { vTable += value; }
			remove { vTable -= value; }
			}

		public event IfEvent onIf
			{
			add { vIf += value; }
			remove { vIf -= value; }
			}

		public event RepeatEvent onRepeat
			{
			add { vRepeat += value; }
			remove { vRepeat -= value; }
			}

		public event InlineImageEvent onInlineImage
			{
			add { vInlineImage += value; }
			remove { vInlineImage -= value; }
			}

		public event CommandEvent onCommand
			{
			add { vCommand += value; }
			remove { vCommand -= value; }
			}

		/// <summary>
		/// Deletes the temporary file made by uri and clears the path, so the next read of uri
		/// writes a fresh file from a new expansion.
		/// </summary>
		public void Close()
			{
			if(!StringUti.IsNull(vUri))
				{
				File.Delete(vUri);
				vUri = null;
				}
			}

		public string uri
			{
			get
				{
				// The file is written once from html, css and js included; later reads return the
				// same file until Close.
				if(vUri == null)
					{
					vUri = Path.GetTempPath() + @"\SirioPdf." + DateTime.Now.Ticks.ToString("X4") + vRandom.Next().ToString("X4") + ".html";
					File.WriteAllText(vUri, html);
					}
				return "file:///" + vUri;
				}
			}

		/// <summary>
		/// Each read re-runs the whole expansion, so every event fires again and Paragraph numbers
		/// in the shared state keep advancing.
		/// </summary>
		public string html
			{
			get { return Parse(true); }
			}

		/// <summary>
		/// Expands the stored template; css and js are inserted only when includeCss is true.
		/// </summary>
		public string Parse(bool includeCss=false)
			{
			return Parse(vHtml, includeCss);
			}

		/// <summary>
		/// Scans one character at a time: text outside tags goes to sb, and a tag is gathered in fm
		/// until its '&gt;'. Inside a tag, '$' marks a template tag. If the character before '&gt;'
		/// was '/', the tag is a call: "&lt;$Round(3.14159 2)/" becomes "Round(3.14159 2)" through
		/// Substring(2, Length-3). Otherwise it opens a block whose name ends at the first space,
		/// so a block tag needs a space after its name.
		/// </summary>
		private string Parse(string srHtml, bool includeCss=false)
			{
			StringBuilder sb = new StringBuilder();
			int line = 0;
			int col = 0;
			bool inTag = false;
			bool inDollar = false;
			bool inMacro = false;
			StringBuilder fm = new StringBuilder();
			// Name of the block being collected, or null. While it is set, every character goes to
			// fm until the matching close tag; fmReplaceParsingCount counts same-name blocks
			// opened inside it.
			string fmReplaceParsing = null;
			int fmReplaceParsingCount = 0;
			// Previous character, used to tell a self-closed call from a block opening; it is
			// reset to '.' after each template tag.
			char charx = '.';

			try
				{
				for(int i=0; i<srHtml.Length; i++)
					{
					char ch = srHtml[i];

					// Block collection: an inner "<$name" of the same name, in any case, raises
					// the depth, and "<$/name>" lowers it, so only the close tag that matches the
					// outer opening ends the block. The collected text, open and close tags
					// included, goes through StringUti.RemoveBetween and then to the handler for
					// the lowercased name.
					if(fmReplaceParsing != null)
						{
						if(ch == '\n')
							{
							line++;
							col = 0;
							}
						else
							col++;

						fm.Append(ch);

						// The length check keeps the Substring inside the source.
						if(ch == '<' && srHtml.Length > i+fmReplaceParsing.Length+2)
							if(srHtml[i+1] == '$' && srHtml.Substring(i+2, fmReplaceParsing.Length).Equals(fmReplaceParsing, StringComparison.CurrentCultureIgnoreCase))
								{
								fmReplaceParsingCount++;
								continue;
								}

						if(ch == '>' && fm.Length >= fmReplaceParsing.Length + 3)
							{
							string ss = fm.ToString();
							if(ss.EndsWith("<$/" + fmReplaceParsing + ">", StringComparison.CurrentCultureIgnoreCase))
								{
								if(fmReplaceParsingCount > 0)
									fmReplaceParsingCount--;
								else
									{
									ss = StringUti.RemoveBetween(ss, "<$", ">", true, true);
									charx = '.';
									fm.Clear();
									inDollar = false;
									inTag = false;
									sb.Append(ParseFunction(fmReplaceParsing.ToLower(), ss));
									fmReplaceParsing = null;
									}
								}
							}
						continue;
						}

					bool full = inTag;
					switch(ch)
						{
						// A '<' while a tag is still open throws, which ends the parse with the
						// error comment.
						case '<':
							if(inTag)
								throw new Exception("Some tag wasn't closed");

							// skip multi-line comments such as <!-- this is a multi-line comment -->

							if(srHtml[i + 1] == '!' && srHtml[i + 2] == '-' && srHtml[i + 3] == '-')
								{
								// The comment is dropped from the output entirely; only line and
								// column keep counting.
								for(; i < srHtml.Length; i++)
									{
									col++;
									char ch2 = srHtml[i];
									if(ch2 == '\n')
										{
										line++;
										col = 0;
										}
									else if(ch2 == '-' && srHtml[i + 1] == '-' && srHtml[i + 2] == '>')
										{
										i += 2;
										col += 2;
										break;
										}
									}
								continue;
								}

							inTag = true;
							full = true;
							break;
						case '$':
							if(inTag)
								inDollar = true;
							break;
						case '>':

							if(inDollar)
								{
								// result variable parsing

								string s = fm.ToString();
								if(charx != '/')
									{
									int space = s.IndexOf(' ');
									fm.Append(ch);
									// The '>' is kept in fm, so the block text handed on later
									// starts with the full opening tag.
									fmReplaceParsing = s.Substring(2, space-2);
									}
								else
									{
									sb.Append(ParseFunction(s.Substring(2, fm.Length-3).Trim()));
									charx = '.';
									fm.Clear();
									inDollar = false;
									inTag = false;
									col++;
									}
								continue;
								}

							// normal tag parsing
							inTag = false;
							string sTag = fm.ToString();
							string sTagL = sTag.ToLower();
							// Only macro tags without attributes match here. Inside a macro region
							// a tag may be broken by a line break (see the '\n' case).
							if(sTagL == "<macro")
								inMacro = true;
							else if(sTagL == "</macro")
								inMacro = false;

							// With includeCss, the css and js go in just before the closing head
							// tag; a template without one gets neither.
							if(includeCss)
								{
								if(sTagL == "</head")
									{
									if(!StringUti.IsNull(vCss))
										sb.Append("<style>" + vCss + "</style>");
									if(!StringUti.IsNull(vJs))
										sb.Append("<script>" + vJs + "</script>");
									}
								}

							// The tag text goes out now; its closing '>' follows below because
							// full is cleared.
							sb.Append(sTag);
							fm.Clear();
							full = false;
							break;
						case '\n':
							// Outside macro regions a line break inside a tag is an error. Inside
							// one, the partial tag is flushed as text and scanning continues
							// outside a tag.
							if(inTag)
								{
								if(inMacro)
									{
									inTag = false;
									sb.Append(fm);
									fm.Clear();
									full = false;
									}
								else
									throw new Exception("Line-break at mid-tag");
								}
							line++;
							col = 0;
							break;
						}

					if(full)
						fm.Append(ch);
					else
						sb.Append(ch);

					charx = ch;
					col++;
					}
				}
			catch(Exception ex)
				{
				// Any failure discards all output so far and returns only an HTML comment with the
				// message and the 1-based line and column, followed by a closing body tag.
				sb.Clear();

				sb.Append("<!--[ERROR: ");
				sb.Append(StringUti.EncodeHtml(ex.Message, true));
				sb.Append(string.Format("@ {0}:{1}", line + 1, col + 1));
				sb.Append("]-->");
				sb.Append("</body>");
				}

			return sb.ToString();
			}

		/// <summary>
		/// Keeps only arguments of the form key=value with exactly one '='. Keys are lowercased,
		/// and a repeated key keeps its last value.
		/// </summary>
		private Dictionary<string,string> ParseArgs(List<string> args)
			{
			Dictionary<string, string> parms = new Dictionary<string, string>();
			foreach(string s in args)
				{
				if(s.Contains('='))
					{
					string[] vv = s.Split(new char[]{'='});
					if(vv.Length == 2)
						parms[vv[0].ToLower()] = vv[1];
					}
				}
			return parms;
			}

		/// <summary>
		/// Evaluates one expression. A quoted literal loses its quotes, and integers, decimals and
		/// booleans are normalized: "007" becomes "7" and "True" becomes "true". Anything else must
		/// have the form Name(args).
		/// </summary>
		private string ParseFunction(string fm)
			{
			if(StringUti.IsNull(fm))
				return null;

			if(fm.StartsWith("'"))
				if(fm.EndsWith("'"))
					return fm.Substring(1, fm.Length - 2);

			int iv;
			if(int.TryParse(fm, out iv))
				return iv.ToString();

			decimal dv;
			if(decimal.TryParse(fm, NumberStyles.Any, CultureUti.ciUSA, out dv))
				return CultureUti.ToStringUSA(dv, false);

			bool b;
			if(bool.TryParse(fm, out b))
				return b ? "true" : "false";

			Match m = Regex.Match(fm, @"^\s*(\w+)\s*\((.*?)\)\s*$");
			if(m.Groups.Count != 3)
				throw new Exception("Bad function format ##" + fm);

			string name = m.Groups[1].Value;
			// Arguments are split on whitespace, except that a quoted token with no inner quote
			// stays whole. Each token is evaluated again, so Sum(1 'a b' Pi()) gets "1", "a b" and
			// the digits of pi. A nested call must contain no spaces to stay one token.
			MatchCollection mc = Regex.Matches(m.Groups[2].Value, @"(?<=\s|^)'[^']*'(?=\s|$)|(?<=\s|^)[^\s]+(?=\s|$)");

			List<string> args = new List<string>();

			foreach(Match ma in mc)
				args.Add(ParseFunction(ma.Value));

			return ParseFunction(name, args);
			}

		/// <summary>
		/// Built-in names are matched case-sensitively. Unknown names go to onCommand, and if no
		/// handler returns a result the call throws, which Parse reports as its error comment.
		/// </summary>
		private string ParseFunction(string name, List<string> args)
			{
			string o = "Bad function params  " + name;

			switch(name)
				{
				case "Pi":
					if(args.Count != 0)
						throw new Exception(o);
					return CultureUti.ToStringUSA(Math.PI);

				case "Variable":
					if(args.Count < 1 || args.Count > 2)
						throw new Exception(o);
					// The optional second argument asks for HTML escaping only when it evaluates
					// to "true".
					return Variable(args[0], args.Count != 1 && args[1] == "true");

				case "Concat":
					{
					string r = string.Empty;
					foreach(string s in args)
						r += s;
					return r;
					}

				case "Delocalize":
					if(args.Count != 1)
						throw new Exception(o);
					return CultureUti.Delocalize(args[0], true, true, null);

				case "InlineImage":
					if(args.Count < 1 || args.Count > 2)
						throw new Exception(o);
					return InlineImage(args[0], args.Count >= 2 ? args[1] : null);

				case "Round":
					switch(args.Count)
						{
						case 2:
							return Round(double.Parse(args[0], CultureUti.ciUSA), int.Parse(args[1]));

						case 3:
							// With three arguments, the middle one is looked up in vScale to scale
							// the value. MathUti.ScaleDecimals adjusts the decimal count to that
							// scale before rounding.
							double scale = vScale != null ? MathUti.ScaleValue(args[1], vScale) : 1;
							int d = MathUti.ScaleDecimals(int.Parse(args[2]), scale);
							return Round(double.Parse(args[0], CultureUti.ciUSA) * scale, d);

						default:
							throw new Exception(o);
						}

				// Works like Round but formats with CultureUti.ToString instead of the US form.
				case "RoundCulture":
					switch(args.Count)
						{
						case 2:
							return RoundCulture(double.Parse(args[0], CultureUti.ciUSA), int.Parse(args[1]));

						case 3:
							double scale = vScale != null ? MathUti.ScaleValue(args[1], vScale) : 1;
							int d = MathUti.ScaleDecimals(int.Parse(args[2]), scale);
							return RoundCulture(double.Parse(args[0], CultureUti.ciUSA) * scale, d);

						default:
							throw new Exception(o);
						}

				case "IsStringEqual":
					if(args.Count == 2)
						return args[0] == args[1] ? "true" : "false";
					throw new Exception(o);

				// The argument is read as an integer with 0 as fallback: a nonzero number gives
				// "false", anything else "true".
				case "Not":
					if(args.Count == 1)
						return StringUti.ToInt(args[0], 0) != 0 ? "false" : "true";
					throw new Exception(o);

				case "ToCulture":
					if(args.Count != 1)
						throw new Exception(o);
					return ToCulture(double.Parse(args[0], CultureUti.ciUSA));

				case "Formula":
					if(args.Count < 1 || args.Count > 2)
						throw new Exception(o);
					return FormulaFunc(args);

				case "Paragraph":
					if(args.Count != 1)
						throw new Exception(o);
					return ParagraphFunc(args);

				case "Sum":
					return SumFunc(args);

				case "Subtract":
					return SubFunc(args);

				case "ChangeSign":
					if(args.Count != 1)
						throw new Exception(o);
					return NegFunc(args);

				case "Multiply":
					return MulFunc(args);

				case "Divide":
					return DivFunc(args);

				case "Pow":
					if(args.Count != 2)
						throw new Exception(o);
					return PowFunc(args);

				case "StringEqual":
					if(args.Count != 2)
						throw new Exception(o);
					return args[0] == args[1] ? "true" : "false";
				}

			if(vCommand != null)
				{
				CommandArgs e = new CommandArgs();
				e.command = name;
				e.args = args;
				e.result = null;

				vCommand(this, e);
				if(e.result != null)
					return e.result;
				}

			throw new Exception("Bad function " + name);
			}

		/// <summary>
		/// Virtual, so a subclass can change how numbers are printed; the base version formats with
		/// CultureUti.ToStringUSA.
		/// </summary>
		public virtual string Round(double value, int decimals)
			{
			return CultureUti.ToStringUSA(value, decimals);
			}

		public virtual string RoundCulture(double value, int decimals)
			{
			return CultureUti.ToString(value, decimals);
			}

		/// <summary>
		/// Formats with double.ToString, which follows the current culture.
		/// </summary>
		public virtual string ToCulture(double value)
			{
			return value.ToString();
			}

		/// <summary>
		/// Without an onVariable handler, the name comes back in double square brackets and stays
		/// visible in the output.
		/// </summary>
		public virtual string Variable(string name, bool toHtml)
			{
			#region code

			if(vVariable == null)
				return "[[" + name + "]]";

			VariableArgs e = new VariableArgs();
			e.name = name;
			vVariable(this, e);
			if(e.value == null)
				return name + "]]";

			if(toHtml)
				return StringUti.ToHtml(e.value, true);

			return e.value;

			#endregion
			}

		/// <summary>
		/// Without a handler the name comes back in double braces. Style parts starting with
		/// border, size or align are picked out; align's value is the text after its first colon
		/// and defaults to top-left. With both border and size given, the image is always PNG and
		/// gets an align-type attribute. Otherwise a PNG source stays PNG, any other format becomes
		/// JPEG, and the style is copied as is.
		/// </summary>
		public virtual string InlineImage(string name, string style)
			{
			#region code

			if(vInlineImage == null)
				return "{{" + name + "}}";

			string alignType = "top-left";
			string border = "";
			string size = "";

			if(style != null)
				{
				foreach(string ss in style.Split(';'))
					{
					string s = ss.Trim();
					if(s.StartsWith("border"))
						border = s;
					else if(s.StartsWith("size"))
						size = s;
					else if(s.StartsWith("align"))
						alignType = StringUti.SplitFirst(s, ':')[1];
					}
				}

			InlineImageArgs e = new InlineImageArgs();
			e.name = name;
			vInlineImage(this, e);
			if(e.value == null)
				return name + "]]";

			string st;

			if(StringUti.IsNull(border) || StringUti.IsNull(size))
				{
				if(e.value.RawFormat.Equals(ImageFormat.Png))
					st = "<img src=\"data:image/png;base64," + ImageUti.EncodeBase64(e.value, ImageFormat.Png, 0.95) + "\"";
				else
					st = "<img src=\"data:image/jpeg;base64," + ImageUti.EncodeBase64(e.value, ImageFormat.Jpeg, 0.95) + "\"";

				if(!StringUti.IsNull(style))
					st += " style=\"" + style + "\"";

				st += ">";
				}
			else
				{
				st = "<img style=\""
						+ style
						+ "\" src=\"data:image/png;base64,"
						+ ImageUti.EncodeBase64(e.value, ImageFormat.Png, 0.95)
						+ "\" align-type=\"" + alignType
						+ "\"/>";
				}

			if(!e.notDispose)
				e.value.Dispose();

			return st;

			#endregion
			}

		/// <summary>
		/// Options come either as key=value arguments (style, height) or, when there are none, as a
		/// positional second argument for style. A key=value argument arrives intact only when
		/// quoted in the template ('height=30'), because each token is evaluated first. The first
		/// argument is always the formula text.
		/// </summary>
		private string FormulaFunc(List<string> args)
			{
			#region code

			Dictionary<string, string> parms = ParseArgs(args);
			string style = null;
			float fheight = formulaFontHeight;

			if(parms.Count > 0)
				{
				if(parms.ContainsKey("style"))
					style = parms["style"];

				if(parms.ContainsKey("height"))
					fheight = float.Parse(parms["height"], CultureUti.ciUSA);
				}
			else
				style = args.Count >= 2 ? args[1] : null;

			using(Formula f = new Formula(args[0], "float-Subject", fheight))
				{
				// The bitmap is disposed once it is encoded into a PNG data URI, and the formula
				// object after that.
				using(Bitmap bmp = f.bmp)
					{
					string st = "<img src=\"data:image/png;base64," + ImageUti.EncodeBase64(bmp, ImageFormat.Png, 0.95) + "\"";

					if(!StringUti.IsNull(style))
						st += " style=\"" + style + "\"";

					st += "/>";
					return st;
					}
				}

			#endregion
			}

		/// <summary>
		/// Builds hierarchical numbers from the stack in Shared; the level argument runs from 1 to
		/// 10. Deeper entries are dropped, missing parents are filled with 1, and the entry at the
		/// level is added as 1 or incremented. From empty, Paragraph(1), Paragraph(1),
		/// Paragraph(2), Paragraph(2), Paragraph(1) give 1, 2, 2.1, 2.2, 3; then Paragraph(3) gives
		/// 3.1.1.
		/// </summary>
		private string ParagraphFunc(List<string> args)
			{
			#region code

			if(vShared == null)
				throw new Exception("vShared must be specified throught constructor.");

			// A non-numeric argument becomes level -1 and fails the range check.
			int level = StringUti.ToInt(args[0], 0) - 1;

			if(level < 0 || level >= 10)
				throw new Exception("Concat() First parameter max depth fail");

			if(vShared.vId == null)
				vShared.vId = new List<int>();

			while(vShared.vId.Count > level + 1)
				vShared.vId.RemoveAt(vShared.vId.Count - 1);

			while(vShared.vId.Count < level)
				vShared.vId.Add(1);

			if(vShared.vId.Count == level)
				vShared.vId.Add(1);
			else
				vShared.vId[level] += 1;

			string r = String.Empty;
			foreach(int id in vShared.vId)
				{
				if(r.Length > 0)
					r += ".";
				r += id.ToString();
				}

			return r;
			#endregion
			}

		private string SumFunc(List<string> args)
			{
			#region code

			double s = 0;
			foreach(string ss in args)
				s += StringUti.ToDoubleUSA(ss, 0);
			return CultureUti.ToStringUSA(s);

			#endregion
			}

		private string SubFunc(List<string> args)
			{
			#region code

			return CultureUti.ToStringUSA(StringUti.ToDoubleUSA(args[0], 0) - StringUti.ToDoubleUSA(args[1], 0));

			#endregion
			}

		private string NegFunc(List<string> args)
			{
			#region code

			return CultureUti.ToStringUSA(-(StringUti.ToDoubleUSA(args[0], 0)));

			#endregion
			}

		private string MulFunc(List<string> args)
			{
			#region code

			double s = 1;
			foreach(string ss in args)
				s *= StringUti.ToDoubleUSA(ss, 0);
			return CultureUti.ToStringUSA(s);

			#endregion
			}

		private string DivFunc(List<string> args)
			{
			#region code

			return CultureUti.ToStringUSA(StringUti.ToDoubleUSA(args[0], 0) / StringUti.ToDoubleUSA(args[1], 0));

			#endregion
			}

		private string PowFunc(List<string> args)
			{
			#region code

			return CultureUti.ToStringUSA(Math.Pow(StringUti.ToDoubleUSA(args[0], 0), StringUti.ToDoubleUSA(args[1], 0)));

			#endregion
			}

		public override string ToString()
			{
			return html;
			}

		/// <summary>
		/// Dispatches a collected block by its lowercased name; a block with any other name is
		/// returned as collected, without expansion.
		/// </summary>
		private string ParseFunction(string name, string arg1)
			{
			switch(name)
				{
				case "vtable":
					return TableFunc(arg1);
				case "htable":
					return GroupTableFunc(arg1);
				case "repeat":
					return RepeatFunc(arg1);
				case "if":
					return IfFunc(arg1);
				}

			return arg1;
			}

		/// <summary>
		/// Uses the private constructor, so the stored text, whose join blocks are already
		/// resolved, is taken without being wrapped or resolved again.
		/// </summary>
		public HtmlParser Clone()
			{
			// The copy writes its own temporary file when its uri is first read. Events, shared
			// state, scale and customData are not copied.
			return new HtmlParser { vHtml = vHtml, vUri = null, css = css, js = js };
			}

		#region Index Files
		/// <summary>
		/// Replaces each join block with the inner XML of its child named after the current
		/// two-letter language, or else with its en child; a block with neither child stays. Under
		/// German, "&lt;join&gt;&lt;en&gt;Yes&lt;/en&gt;&lt;de&gt;Ja&lt;/de&gt;&lt;/join&gt;"
		/// becomes "Ja".
		/// </summary>
		private void AddIndexFiles()
			{
			if(StringUti.IsNull(vHtml))
				return;

			#region code

			// The pattern matches each join element with its children, across line breaks.
			MatchCollection mc = Regex.Matches(vHtml, "<join>.*?</join>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			if(mc == null)
				return;

			// Matches are replaced from last to first, so the Index values of earlier matches
			// still point at the right text after a later match changes length.
			for(int i=mc.Count-1; i>=0; i--)
				{
				Match m = mc[i];
				XmlDocument xmlDocument = new XmlDocument();
				// Each block must be well-formed XML; otherwise LoadXml throws out of the
				// constructor, outside Parse's error handling.
				xmlDocument.LoadXml(m.Value);

				XmlNode defNode = null;
				XmlNode code = null;
				foreach(XmlNode node in xmlDocument.ChildNodes[0].ChildNodes)
					{
					if(node.Name.Equals(CultureUti.TwoLetterISOLanguageName, StringComparison.CurrentCultureIgnoreCase))
						{
						code = node;
						break;
						}
					else if(node.Name.Equals("en", StringComparison.CurrentCultureIgnoreCase))
						defNode = node;
					}

				code = code ?? defNode;
				if(code != null)
					vHtml = StringUti.ReplaceAt(vHtml, m.Index, m.Length, code.InnerXml);
				}
			#endregion
			}
		#endregion

		#region Function declaration

		/// <summary>
		/// One col element: before and beforeHtml come from its whatsoever child, after and
		/// afterHtml from footer, and header from else. In htable, columnCount and noData come from
		/// the else child's attributes.
		/// </summary>
		private class ColumnTag:HtmlTag
			{
			public HtmlTag before;
			public string beforeHtml;
			public HtmlTag after;
			public string afterHtml;
			public HtmlTag header;
			public int columnCount;
			public bool noData;

			public ColumnTag()
				{
				}

			/// <summary>
			/// True when there is no else child, or when show-column or visible is "true" in any
			/// case. In vtable such a column renders one spanning cell; in htable it names the
			/// grouping field.
			/// </summary>
			public bool visible
				{
				get
					{
					if(header == null)
						return true;

					if(attributes.ContainsKey("show-column"))
						if(attributes["show-column"].ToLower() == "true")
							return true;

					if(attributes.ContainsKey("visible"))
						if(attributes["visible"].ToLower() == "true")
							return true;

					return false;
					}
				}
			}

		private class HeaderGroup:HtmlTag
			{
			public string caption;
			public List<HtmlTag> columns = new List<HtmlTag>();
			public List<int> columnWidth = new List<int>();
			public List<string> columnStrs = new List<string>();

			public HeaderGroup()
				{
				}

			/// <summary>
			/// Header cell span taken from the width attribute, 1 when absent; a non-integer value
			/// throws.
			/// </summary>
			public static int Width(HtmlTag i)
				{
				if(!i.attributes.ContainsKey("width"))
					return 1;
				return int.Parse(i.attributes["width"]);
				}
			}

		/// <summary>
		/// Passed by ref through FunctionMatchs; columns collects the vtable columns in document
		/// order.
		/// </summary>
		[StructLayout(LayoutKind.Auto)]
		private struct ParseContext
			{
			public HtmlParser parser;
			public List<ColumnTag> columns;
			}
		#endregion

		#region Result variables
		/// <summary>
		/// Base of the htable item list, which holds heading rows and record rows in output order.
		/// </summary>
		private class TableItem
			{
			public TableItem()
				{ }
			}

		private class GroupItem:TableItem
			{
			/// <summary>
			/// The finished HTML row of a group heading.
			/// </summary>
			public string text;

			public GroupItem()
				{ }
			}

		private class RowItem:TableItem
			{
			public TableArgs.Row row;
			public List<CellItem> cells = new List<CellItem>();

			public RowItem()
				{ }
			}

		private class TableItemList
			{
			public List<TableItem> items = new List<TableItem>();

			public TableItemList()
				{ }
			}

		/// <summary>
		/// span is 1 for an ordinary cell, greater for the first cell of a merged run (its
		/// rowspan), and 0 for a cell covered by one above it, which is not written.
		/// </summary>
		private class CellItem
			{
			public string name;
			public string text;
			public ColumnTag column;
			public object value;
			public int span = 1;

			public CellItem()
				{ }
			}

		/// <summary>
		/// One entry per merged field: previous is the first cell of the current run, and index is
		/// its position among merged columns, used to restart runs in that column and every later
		/// one.
		/// </summary>
		private class MergeInfo
			{
			public string name;
			public CellItem previous;
			public int index;

			public MergeInfo()
				{ }
			}
		#endregion

		/// <summary>
		/// A match tag whose condition holds contributes its children, nested match tags included;
		/// a failed match drops its whole subtree. Text nodes arrive as null and are ignored.
		/// </summary>
		private void FunctionMatchs(HtmlTag tag, ref ParseContext context)
			{
			if(tag == null)
				return;

			#region code

			if(tag.name.ToLower() == "match")
				{
				if(IfMatch(tag))
					{
					foreach(HtmlElement node in tag.children)
						FunctionMatchs(node as HtmlTag, ref context);
					}
				}
			else
				FunctionGroupsAdd(tag, context.columns);

			#endregion
			}

		/// <summary>
		/// Only col tags count, and a column is kept only when it has a whatsoever child; if a
		/// child kind repeats, the last one wins.
		/// </summary>
		private void FunctionGroupsAdd(HtmlTag tag, List<ColumnTag> columns)
			{
			if(tag == null)
				return;

			if(!tag.name.Equals("col", StringComparison.CurrentCultureIgnoreCase))
				return;

			#region code

			ColumnTag column = new ColumnTag { name = tag.name, attributes = tag.attributes };

			foreach(HtmlElement elem in tag)
				{
				HtmlTag node = elem as HtmlTag;
				if(node != null)
					{
					if(node.name.Equals("whatsoever", StringComparison.CurrentCultureIgnoreCase))
						{
						column.before = node;
						column.beforeHtml = Parse(node.innerHtml);
						}
					else if(node.name.Equals("footer", StringComparison.CurrentCultureIgnoreCase))
						{
						column.after = node;
						column.afterHtml = Parse(node.innerHtml);
						}
					else if(node.name.Equals("else", StringComparison.CurrentCultureIgnoreCase))
						column.header = node;
					}
				}

			if(column.before != null)
				columns.Add(column);

			#endregion
			}

		/// <summary>
		/// Builds an htable column from nextTag and keeps it only when it has an else child. The
		/// else child's count attribute sets columnCount, used later as a pixel width. Its width
		/// attribute, parsed with bool.Parse, sets noData, which marks the column for merging equal
		/// cells.
		/// </summary>
		private void FunctionGroupsAdd(HtmlTag tag, HtmlTag nextTag, List<ColumnTag> columns)
			{
			#region code

			ColumnTag column = new ColumnTag { name = nextTag.name, attributes = nextTag.attributes };

			foreach(HtmlElement elem in nextTag)
				{
				HtmlTag node = elem as HtmlTag;
				if(node != null)
					{
					if(node.name.Equals("whatsoever", StringComparison.CurrentCultureIgnoreCase))
						{
						column.before = node;
						column.beforeHtml = Parse(node.innerHtml);
						}
					else if(node.name.Equals("else", StringComparison.CurrentCultureIgnoreCase))
						{
						column.header = node;

						foreach(KeyValuePair<string, string> kv in node.attributes)
							{
							switch(kv.Key.ToLower())
								{
								case "count":
									column.columnCount = int.Parse(kv.Value);
									break;
								case "width":
									column.noData = bool.Parse(kv.Value);
									break;
								}
							}
						}
					}
				}

			if(column.header != null)
				columns.Add(column);

			#endregion
			}

		/// <summary>
		/// Builds a transposed table: each column becomes a table row and the records run across
		/// it, blockRows per block (data-visiblerowhorz, default 10), with a separator row between
		/// blocks. data-visiblerowvirt sets a minimum cell width in pixels. A missing handler or
		/// name gives an error comment, and no rows give an empty string.
		/// </summary>
		private string TableFunc(string srHtml)
			{
			#region code

			ParseContext context = new ParseContext();
			context.parser = this;

			if(vTable == null)
				return "<!-- ErrorStart ERROR: No events procedure -->";

			// The block text is parsed as HTML, and its first node is taken as the vtable element
			// itself.
			HtmlTag tag = new HtmlDocument(srHtml).First() as HtmlTag;
			context.columns = new List<ColumnTag>();

			foreach(HtmlElement node in tag)
				FunctionMatchs(node as HtmlTag, ref context);

			string name = string.Empty;
			int blockRows = 10;
			int cellWidth = 0;
			bool hasFooter = false;

			foreach(ColumnTag column in context.columns)
				if(column.after != null)
					hasFooter = true;

			foreach(KeyValuePair<string, string> kv in tag.attributes)
				{
				switch(kv.Key.ToLower())
					{
					case "name":
						name = kv.Value;
						break;
					case "data-visiblerowhorz":
						blockRows = int.Parse(kv.Value);
						break;
					case "data-visiblerowvirt":
						cellWidth = int.Parse(kv.Value);
						break;
					}
				}

			if(StringUti.IsNull(name))
				return "<!-- ErrorStart ERROR TABLE IS NOT NAMED -->";

			TableArgs tableArgs = new TableArgs();
			tableArgs.name = name;
			// The handler gets the tag's own attribute dictionary, not a copy.
			tableArgs.vParams = tag.attributes;
			vTable(this, tableArgs);

			if(tableArgs.vRows.Count == 0)
				return string.Empty;

			StringBuilder sb = new StringBuilder();
			sb.Append("<table");

			foreach(KeyValuePair<string, string> kv in tag.attributes)
				{
				switch(kv.Key.ToLower())
					{
					case "name":
					case "data-visiblerowhorz":
					case "data-visiblerowvirt":
						break;
					default:
						sb.Append(" " + kv.Key + "=\"" + kv.Value + "\"");
						break;
					}
				}

			sb.Append(">");

			for(int first = 0; first < tableArgs.vRows.Count; first += blockRows)
				{
				// span is the block's record count plus one footer cell. With 23 records, a footer
				// and blockRows 10, the blocks hold 10, 10 and 3 records, span is 11, 11 and 4,
				// and every row then has span+1 cells.
				int span = Math.Min(blockRows, tableArgs.vRows.Count - first) + (hasFooter ? 1 : 0);

				if(first > 0)
					{
					sb.Append("<tr class=\"separator\">");
					sb.Append("<td></td>");
					sb.Append("</tr>");
					}

				bool firstHeader = true;
				for(int c = 0; c < context.columns.Count; c++)
					{
					ColumnTag column = context.columns[c];
					sb.Append("<tr");

					string rowClass = column.attributes.ContainsKey("class") ? column.attributes["class"] : null;
					// Rows without an else child get class title, the first row with one gets
					// first, and the final row gets last; each is added to the column's own class.
					if(column.header == null)
						rowClass = StringUti.Append(rowClass, "title", " ");
					else if(firstHeader)
						{
						rowClass = StringUti.Append(rowClass, "first", " ");
						firstHeader = false;
						}

					if(c == context.columns.Count - 1)
						rowClass = StringUti.Append(rowClass, "last", " ");

					if(!StringUti.IsNull(rowClass))
						sb.Append(" class=\"" + rowClass + "\"");

					sb.Append(">");

					sb.Append("<td class=\"header");
					if(column.before.attributes.ContainsKey("class"))
						sb.Append(" " + column.before.attributes["class"]);
					sb.Append("\"");

					// A title row's single header cell also spans the data and footer cells, hence
					// span+1.
					if(column.visible && column.header == null)
						sb.Append(" colspan=\"" + (span + 1) + "\"");

					sb.Append(">");
					sb.Append(column.beforeHtml);
					sb.Append("</td>");

					// When any column has a footer, every non-spanning row gets a footer cell; a
					// column without a footer shows a non-breaking space there.
					if(hasFooter && !column.visible)
						{
						sb.Append("<td class=\"footer");
						if(column.after != null && column.after.attributes.ContainsKey("class"))
							sb.Append(" " + column.after.attributes["class"]);
						sb.Append("\">");

						if(column.after == null)
							sb.Append("&nbsp;");
						else
							sb.Append(column.afterHtml);

						sb.Append("</td>");
						}

					if(column.header != null)
						{
						for(int r = 0; r < blockRows && first + r < tableArgs.vRows.Count; r++)
							{
							TableArgs.Row row = tableArgs.vRows[r + first];
							// The else child's name attribute is required here; it selects the
							// record field.
							string fieldName = column.header.attributes["name"];

							sb.Append("<td");
							if(column.header.attributes.ContainsKey("class"))
								sb.Append(" class=\"" + column.header.attributes["class"] + "\"");

							if(cellWidth > 0)
								sb.Append(" style=\"min-width:" + cellWidth + "px;\"");

							// A column flagged visible shows only the block's first record, in one
							// cell spanning span; the break below ends the record loop.
							if(column.visible)
								sb.Append(" colspan=\"" + span + "\"");

							sb.Append(">");
							FunctionGroupsAddRowFormat(row[fieldName], column.header.attributes, sb);
							sb.Append("</td>");

							if(column.visible)
								break;
							}
						}

					sb.Append("</tr>");
					}
				}

			sb.Append("</table>");
			return sb.ToString();

			#endregion
			}

		/// <summary>
		/// Builds an ordinary table with group heading rows, merged equal cells and page breaks.
		/// maxrows caps the rows per table (0 means no cap), and startrows counts rows already used
		/// before the first table. fontsize is added to style in points, and every other attribute
		/// is copied onto each table element.
		/// </summary>
		private string GroupTableFunc(string srHtml)
			{
			#region code

			if(vTable == null)
				return "<!-- ErrorStart ERROR: No events procedure -->";

			HtmlTag tag = new HtmlDocument(srHtml).First() as HtmlTag;
			List<ColumnTag> columns = new List<ColumnTag>();
			List<HeaderGroup> headers = new List<HeaderGroup>();

			foreach(HtmlElement elem in tag)
				{
				HtmlTag node = elem as HtmlTag;
				if(node == null)
					continue;

				switch(node.name.ToLower())
					{
					case "match":
						if(!IfMatch(node))
							break;

						// Only direct col children of a matching match tag are taken; nested match
						// tags are not followed here.
						foreach(HtmlElement child in node.children)
							{
							HtmlTag childTag = child as HtmlTag;
							if(childTag != null && childTag.name.ToLower() == "col")
								FunctionGroupsAdd(tag, childTag, columns);
							}
						break;

					case "col":
						FunctionGroupsAdd(tag, node, columns);
						break;

					case "head":
						{
						// A head child adds a header row: each whatsoever child is one cell, with
						// its width attribute as colspan, and a text or caption child gives HTML
						// written just before the row. A group with neither is dropped.
						HeaderGroup group = new HeaderGroup();
						foreach(HtmlElement child in node)
							{
							HtmlTag childTag = child as HtmlTag;
							if(childTag == null)
								continue;

							switch(childTag.name.ToLower())
								{
								case "whatsoever":
									group.columns.Add(childTag);
									group.columnStrs.Add(Parse(childTag.innerHtml));
									group.columnWidth.Add(HeaderGroup.Width(childTag));
									break;
								case "text":
								case "caption":
									group.caption = Parse(childTag.innerHtml);
									break;
								}
							}

						if(group.columns.Count > 0 || !StringUti.IsNull(group.caption))
							headers.Add(group);
						}
						break;
					}
				}

			string name = string.Empty;
			int maxRows = 0;
			int startRows = 0;
			string tableAttributes = string.Empty;
			double fontSize = double.NaN;
			string style = string.Empty;

			foreach(KeyValuePair<string, string> kv in tag.attributes)
				{
				switch(kv.Key.ToLower())
					{
					case "name":
						name = kv.Value;
						break;
					case "maxrows":
						maxRows = int.Parse(kv.Value);
						break;
					case "startrows":
						startRows = int.Parse(kv.Value);
						break;
					case "fontsize":
						fontSize = double.Parse(kv.Value, CultureUti.ciUSA);
						break;
					case "style":
						style = kv.Value;
						break;
					default:
						tableAttributes = tableAttributes + " " + kv.Key + "=\"" + kv.Value + "\"";
						break;
					}
				}

			// fontSize starts as NaN. When it was set, a ';' is added to a non-empty style if
			// needed, followed by font-size in US format and pt.
			if(!Defs.IsNull(fontSize))
				{
				if(!StringUti.IsNull(style))
					if(!style.EndsWith(";"))
						style += ";";
				style = style + "font-size:" + CultureUti.ToStringUSA(fontSize) + "pt;";
				}

			if(!StringUti.IsNull(style))
				tableAttributes = tableAttributes + " style=\"" + style + "\"";

			if(StringUti.IsNull(name))
				return "<!-- ErrorStart ERROR TABLE IS NOT NAMED -->";

			TableArgs tableArgs = new TableArgs();
			tableArgs.name = name;
			tableArgs.vParams = tag.attributes;
			vTable(this, tableArgs);

			if(tableArgs.vRows.Count == 0)
				return string.Empty;

			StringBuilder header = new StringBuilder();
			header.Append("<thead>");

			foreach(HeaderGroup group in headers)
				{
				if(!StringUti.IsNull(group.caption))
					header.Append(group.caption);

				header.Append("<tr>");

				for(int i = 0; i < group.columns.Count; i++)
					{
					header.Append("<td");

					if(i == 0)
						header.Append(" class=\"first\"");

					if(group.columnWidth[i] > 1)
						header.Append(" colspan=\"" + group.columnWidth[i] + "\"");

					header.Append(">");
					header.Append(group.columnStrs[i]);
					header.Append("</td>");
					}

				header.Append("</tr>");
				}

			header.Append("<tr>");

			// The last header row lists each column's whatsoever text, skipping the grouping
			// column and columns without that child.
			foreach(ColumnTag column in columns)
				{
				if(column.before == null || column.visible)
					continue;

				header.Append("<td");
				if(column.before.attributes.ContainsKey("class"))
					header.Append(" class=\"" + column.before.attributes["class"] + "\"");
				header.Append(">");
				header.Append(column.beforeHtml);
				header.Append("</td>");
				}

			header.Append("</tr>");
			header.Append("</thead>");

			// The grouping field is the name of the first column flagged visible; without one, no
			// heading rows are made.
			string groupField = null;
			foreach(ColumnTag column in columns)
				{
				if(column.visible)
					{
					groupField = column.header.attributes["name"];
					break;
					}
				}

			List<TableItem> items = new List<TableItem>();
			string lastGroup = null;

			for(int r = 0; r < tableArgs.vRows.Count; r++)
				{
				TableArgs.Row row = tableArgs.vRows[r];

				// A heading row is added whenever the grouping value differs from the previous
				// row's, so equal values that are not adjacent get separate headings. It spans one
				// cell fewer than the column count, since the grouping column is left out of the
				// rows.
				if(!StringUti.IsNull(groupField))
					if(row.vFields.ContainsKey(groupField))
						{
						string group = row.vFields[groupField].ToString();
						if(group != lastGroup)
							{
							lastGroup = group;
							items.Add(new GroupItem { text = "<tr><td colspan=\"" + (columns.Count - 1) + "\" class=\"group\">" + StringUti.ToHtml(group, true) + "</td></tr>" });
							}
						}

				RowItem rowItem = new RowItem { row = row };

				foreach(ColumnTag column in columns)
					{
					// Each column needs an else child with a name attribute here; cells of the
					// grouping field are left out.
					string fieldName = column.header.attributes["name"];
					if(fieldName != groupField)
						rowItem.cells.Add(new CellItem { name = fieldName, column = column, value = row[fieldName], text = row[fieldName] == null ? string.Empty : row[fieldName].ToString() });
					}

				items.Add(rowItem);
				}

			#region Merging

			// Runs of equal text are merged in noData columns. With merged columns A then B and
			// rows (x,1), (x,1), (x,2), (y,2), A's x cell gets span 3 and B's first 1 cell gets
			// span 2. The change from x to y restarts B's run too, so the last two B cells stay
			// separate although both hold 2.
			Dictionary<string, MergeInfo> merges = new Dictionary<string, MergeInfo>();
			foreach(ColumnTag column in columns)
				{
				string fieldName = column.header.attributes["name"];
				if(column.noData)
					merges[fieldName] = new MergeInfo { name = fieldName, index = merges.Count };
				}

			foreach(TableItem item in items)
				{
				// A group heading ends every merged run.
				if(item is GroupItem)
					foreach(MergeInfo other in merges.Values)
						other.previous = null;

				RowItem rowItem = item as RowItem;
				if(rowItem != null)
					{
					foreach(CellItem cell in rowItem.cells)
						{
						if(merges.ContainsKey(cell.name))
							{
							MergeInfo merge = merges[cell.name];
							if(merge.previous == null)
								merge.previous = cell;
							else if(merge.previous.text == cell.text)
								{
								merge.previous.span++;
								cell.span = 0;
								}
							else
								{
								// A change restarts the run of this column and of every merged
								// column after it, so later columns never merge across a change in
								// an earlier one.
								foreach(MergeInfo other in merges.Values)
									if(other.index >= merge.index)
										other.previous = null;
								merge.previous = cell;
								}
							}
						}
					}
				}

			#endregion

			int rowCount = startRows;
			bool inBody = false;
			StringBuilder sb = new StringBuilder();

			int index = 0;
			while(index < items.Count)
				{
				TableItem item = items[index];

				// Heading rows open a table when needed and count as one row, but they never cause
				// a page break themselves.
				if(item is GroupItem)
					{
					if(!inBody)
						{
						inBody = true;
						sb.Append("<table" + tableAttributes + ">");
						sb.Append(header);
						sb.Append("<tbody>");
						}
					rowCount++;
					index++;
					sb.Append(((GroupItem)item).text);
					}
				else
					{
					RowItem rowItem = item as RowItem;
					// A row is written together with all rows its merged cells cover, so a rowspan
					// is never split across tables.
					int rowSpan = Math.Max(1, rowItem.cells.Max(p => p.span));

					// When the next rows would pass maxRows, the table is closed, a page-break div
					// follows, and a new table repeats the header. The count restarts at 0, so
					// startrows affects only the first table; a span taller than maxRows still
					// goes out whole.
					if(maxRows != 0 && rowCount + rowSpan > maxRows)
						{
						if(inBody)
							{
							inBody = false;
							rowCount = 0;
							sb.Append("</tbody>");
							sb.Append("</table>");
							sb.Append("<div style=\"page-break-after:always\"></div>");
							}
						}

					if(!inBody)
						{
						inBody = true;
						sb.Append("<table" + tableAttributes + ">");
						sb.Append(header);
						sb.Append("<tbody>");
						}

					for(int r = 0; r < rowSpan; r++)
						{
						// The covered rows are always RowItems, because runs end at group
						// headings.
						RowItem spanned = items[index + r] as RowItem;
						sb.Append("<tr>");

						// firstCell also turns false on a skipped covered cell, so the class first
						// marks only a row whose leading cell is actually written, and only when
						// the column has a class.
						bool firstCell = true;
						foreach(CellItem cell in spanned.cells)
							{
							if(cell.span == 0)
								{
								firstCell = false;
								continue;
								}

							ColumnTag column = cell.column;

							sb.Append("<td");
							if(cell.span > 1)
								sb.Append(" rowspan=\"" + cell.span + "\"");

							if(column.header.attributes.ContainsKey("class"))
								sb.Append(" class=\"" + column.header.attributes["class"] + (firstCell ? " first" : "") + "\"");

							if(column.columnCount > 0)
								sb.Append(" style=\"width:" + column.columnCount + "px;\"");

							sb.Append(">");
							sb.Append("<div class=\"span" + cell.span + "\" data-span=\"" + cell.span + "\">");
							FunctionGroupsAddRowFormat(cell.value, column.header.attributes, sb);
							sb.Append("</div>");
							sb.Append("</td>");
							firstCell = false;
							}

						sb.Append("</tr>");
						rowCount++;
						}

					index += rowSpan;
					}
				}

			if(inBody)
				{
				sb.Append("</tbody>");
				sb.Append("</table>");
				}

			return sb.ToString();

			#endregion
			}

		/// <summary>
		/// Writes one cell value: null writes nothing, and a texts attribute of "true" wraps the
		/// value in il tags (Convert.ToBoolean throws on other text). Doubles may be scaled and
		/// rounded, enums use ReflectUti.ToText, and other values use their ToString.
		/// </summary>
		private void FunctionGroupsAddRowFormat(object value, Dictionary<string, string> attributes, StringBuilder sb)
			{
			if(value == null)
				return;

			bool hasTexts = attributes.ContainsKey("texts");
			bool oldVal = hasTexts && Convert.ToBoolean(attributes["texts"]);
			if(oldVal)
				sb.Append("<il>");

			#region value has double type

			if(value is double)
				{
				// The scale comes from vScale with the key held in the attribute named as written
				// here, else 1. With the decimals attribute, the scaled value is rounded and
				// formatted by CultureUti.ToString; otherwise StringBuilder writes it in the
				// current culture.
				double scale = vScale != null && attributes.ContainsKey("tsVARIABLE_PARAGRAPH_EVENT_ARGS_FASTFORWARD") ? MathUti.ScaleValue(attributes["tsVARIABLE_PARAGRAPH_EVENT_ARGS_FASTFORWARD"], vScale) : 1.0d;
				if(attributes.ContainsKey("tsgcCONTAINSEXTENT"))
					{
					int decimals = MathUti.ScaleDecimals(int.Parse(attributes["tsgcCONTAINSEXTENT"]), scale);
					sb.Append(CultureUti.ToString(Math.Round((double)value * scale, decimals), decimals));
					}
				else
					sb.Append((double)value * scale);
				}

			#endregion

			#region value has Enum

			else if(value is Enum)
				{
				sb.Append(ReflectUti.ToText((Enum)value));
				}

			#endregion

			#region other else

			else
				sb.Append(value);

			#endregion

			if(oldVal)
				sb.Append("</il>");
			}

		private bool IfMatch(HtmlTag tag)
			{
			string condition = string.Empty;
			string function = string.Empty;

			foreach(KeyValuePair<string, string> kv in tag.attributes)
				{
				switch(kv.Key.ToLower())
					{
					case "condition":
						condition = kv.Value;
						break;
					case "function":
						function = kv.Value;
						break;
					}
				}

			// A function attribute takes precedence over condition and counts as true when its
			// result is "true" or a positive integer. With neither attribute the match is false.
			if(!StringUti.IsNull(function))
				{
				// The function attribute is evaluated like any call, so a plain literal such as 1
				// also works.
				string result = ParseFunction(function);
				return result == "true" || StringUti.ToInt(result, 0) > 0;
				}

			if(StringUti.IsNull(condition))
				return false;

			// The condition is evaluated as an expression whose fields OnExpressionField resolves;
			// any result that MathUti.IsZero rejects counts as true.
			ExpressionEvaluation evaluation = new ExpressionEvaluation(condition, false);
			evaluation.OnField += new ExpressionEvaluation.FieldEvent(OnExpressionField);
			return !MathUti.IsZero(evaluation.Evaluate());
			}

		/// <summary>
		/// Resolves each field of the condition. An answer from the onIf handler comes first, as 1
		/// or 0. Otherwise the onVariable handler's value is read as a double in the US
		/// culture. A field left unresolved keeps whatever default the evaluator gives it.
		/// </summary>
		private void OnExpressionField(object sender, ExpressionEvaluation.FieldArgs e)
			{
			IfArgs ifArgs = new IfArgs();
			ifArgs.condition = e.FieldName;

			IfEvent handler = vIf;
			if(handler != null)
				handler(this, ifArgs);

			if(ifArgs.answer.HasValue)
				{
				e.Value = ifArgs.answer.Value ? 1 : 0;
				return;
				}

			if(vVariable != null)
				{
				VariableArgs variableArgs = new VariableArgs();
				variableArgs.name = e.FieldName;
				vVariable(this, variableArgs);
				double dv;
				if(variableArgs.value != null && double.TryParse(variableArgs.value, NumberStyles.Float, CultureUti.ciUSA, out dv))
					e.Value = dv;
				}
			}

		/// <summary>
		/// The inner HTML is expanded only when the condition holds, so events inside a false if
		/// never fire.
		/// </summary>
		private string IfFunc(string srHtml)
			{
			HtmlTag tag = new HtmlDocument(srHtml).First() as HtmlTag;
			if(!IfMatch(tag))
				return string.Empty;

			return Parse(tag.innerHtml);
			}

		/// <summary>
		/// Without a handler this returns null, which the caller's StringBuilder appends as
		/// nothing. The handler is called with index 0, 1, 2 and so on, and each call that sets eof
		/// to false appends a fresh expansion of the inner HTML. Variable calls inside therefore
		/// see whatever state the handler set for that index. A handler for three items is called
		/// four times and yields three copies.
		/// </summary>
		private string RepeatFunc(string srHtml)
			{
			if(vRepeat == null)
				return null;

			HtmlTag tag = new HtmlDocument(srHtml).First() as HtmlTag;
			string name = string.Empty;

			foreach(KeyValuePair<string, string> kv in tag.attributes)
				if(kv.Key.ToLower() == "name")
					name = kv.Value;

			if(StringUti.IsNull(name))
				return "<!-- ErrorStart ERROR REPEAT IS NOT NAMED -->";

			string innerHtml = tag.innerHtml;
			StringBuilder sb = new StringBuilder();

			RepeatArgs e = new RepeatArgs();
			e.name = name;
			e.eof = false;
			e.index = 0;

			while(!e.eof)
				{
				e.eof = true;
				vRepeat(this, e);
				if(!e.eof)
					sb.Append(Parse(innerHtml));
				e.index++;
				}

			return sb.ToString();
			}
		}
	}
