using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.ComponentModel;
using System.Reflection;
using EventLoggerAndDebug;
using System.Windows;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using LanguageManager;

namespace WindowsHistra.Language
{
	class XMLdocManager
	{
		/// <summary>
		/// Substring filter: a type whose Name contains any entry is skipped in every pass. It
		/// starts empty and is filled only by WriteXMLdoc, so ReadXMLdoc on a fresh instance
		/// filters nothing here.
		/// </summary>
		private List<string> classContainsToSkip = new List<string>();
		/// <summary>
		/// Exact-name filter, compared case-sensitively with Type.Name. Like the substring list, it
		/// is filled only by WriteXMLdoc.
		/// </summary>
		private List<string> classEqualToSkip = new List<string>();
		/// <summary>
		/// Root of the mirror tree that receives the rewritten sources. It ends with a backslash,
		/// so a namespace path can be appended to it directly.
		/// </summary>
		private string tempPath = @"C:\Progetti Bitbucket\Histra32bit\temp\";
		/// <summary>
		/// Root of the source tree that is read. It has no trailing backslash, which is why callers
		/// insert one before the namespace path.
		/// </summary>
		private string projectPath = @"C:\Progetti Bitbucket\Histra32bit";
		/// <summary>
		/// Folder beside the running binaries. ReadXML checks here whether a type has a dictionary
		/// file.
		/// </summary>
		private string BinPathXML = System.AppDomain.CurrentDomain.BaseDirectory + @"XML\";
		/// <summary>
		/// Destination folder for every file written by the write pass, with a trailing backslash
		/// so a file name can be appended directly.
		/// </summary>
		private string ProjectPathXML = @"C:\Progetti Bitbucket\Histra32bit\HiStrA\XML\";

		/// <summary>
		/// Entry point of the write pass. Each call appends the skip entries again, but duplicates
		/// do not change the Where/Count checks that read them.
		/// </summary>
		internal void WriteXMLdoc()
		{
			classEqualToSkip.Add("XMLdocManager");
			classEqualToSkip.Add("DatiGriglia");
			classEqualToSkip.Add("SparseVector");
			classEqualToSkip.Add("App");
			classEqualToSkip.Add("DbTable");
			classEqualToSkip.Add("Assembly");
			classEqualToSkip.Add("Translator");
			classEqualToSkip.Add("Floor");
			classEqualToSkip.Add("RichLabel");
			classEqualToSkip.Add("ReportManager");
			classEqualToSkip.Add("ReportWindow");
			classEqualToSkip.Add("Logger");

			classContainsToSkip.Add("State");
			classContainsToSkip.Add("Spring");
			classContainsToSkip.Add("Assembly");
			classContainsToSkip.Add("Criterio");

			WriteXMLdoc(ProjectPathXML);
		}

		/// <summary>
		/// Returns the text between successive pairs of double quotes. After each pair it cuts the
		/// text up to one character past the closing quote. For a("x", "y"), quotes sit at 2 and 4,
		/// so "x" is added and Remove(0, 6) leaves  "y"), which then yields "y". A last quote
		/// without a partner ends the loop.
		/// </summary>
		private static List<string> GetString(string text)
		{
			List<string> list = new List<string>();
			int NextPistPos = text.IndexOf('\"');
			while (NextPistPos >= 0)
			{
				int NextPistPos2 = text.IndexOf('\"', NextPistPos + 1);
				if (NextPistPos2 >= 0)
				{
					list.Add(text.Substring(NextPistPos + 1, NextPistPos2 - NextPistPos - 1));
					text = text.Remove(0, Math.Min(NextPistPos2 + 2, text.Length));
					NextPistPos = text.IndexOf('\"');
				}
				else
				{
					NextPistPos = -1;
				}
			}

			return list;
		}

		/// <summary>
		/// Splices Replace over the first Find found at or after start. Find must occur there;
		/// otherwise Place is -1 and Remove throws, which the literal scanner catches and logs.
		/// </summary>
		public static string ReplaceFirstOccurrence(string Source, string Find, string Replace, int start)
		{
			int Place = Source.IndexOf(Find, start);
			return Source.Remove(Place, Find.Length).Insert(Place, Replace);
		}

		/// <summary>
		/// Order matters: the class pass creates each class's file before its messages are
		/// appended, then the explicitly listed types from other assemblies are handled, and the UI
		/// pass comes last. The UI list also includes the logging assembly, which the class pass
		/// leaves out.
		/// </summary>
		private void WriteXMLdoc(string path)
		{
			WriteClass_XML(path, "ModelLibrary");
			WriteClass_XML(path, "Histra");
			WriteClass_XML(path, "IDEcontrols");
			WriteClass_XML(path, "UnityServiceClasses");
			WriteClass_XML(path, "SolverRuntime");
			WriteClass_XML(path, "ModelManagement");
			WriteClass_XML(path, "SeismicVulnerabiltyLibrary");
			WriteClass_XML(path, "ReportLibrary");

			// classi che possono essere utilizzate da altri programmi
			WriteSpecificClass_XML(path, typeof(UtilityLibrary.Tipi.PurposeTypeManager));
			WriteSpecificClass_XML(path, typeof(UtilityLibrary.CustomConverter));
			WriteSpecificClass_XML(path, typeof(WinFormsGraphicsDevice.GraphicsDeviceUserControlWpf));

			WriteUI_XML(path, "ModelLibrary");
			WriteUI_XML(path, "Histra");
			WriteUI_XML(path, "IDEcontrols");
			WriteUI_XML(path, "UnityServiceClasses");
			WriteUI_XML(path, "SolverRuntime");
			WriteUI_XML(path, "ModelManagement");
			WriteUI_XML(path, "SeismicVulnerabiltyLibrary");
			WriteUI_XML(path, "ReportLibrary");
			WriteUI_XML(path, "EventLoggerAndDebug");
		}

		/// <summary>
		/// Loads the assembly by name and sends each qualifying type to the attribute writer and
		/// then the message rewriter. The try wraps the whole loop, so an exception from any type
		/// is logged once and the remaining types of that assembly are not processed.
		/// </summary>
		private void WriteClass_XML(string path, string assembly)
		{
			Type[] types;

			try
			{
				Assembly ass = Assembly.Load(assembly);
				types = ass.GetTypes();

				foreach (Type t in types)
				{
					// Enums, types with no base type (interfaces, System.Object), types built on
					// XAML markup classes and delegates are skipped. The ?? "" guards against a
					// BaseType whose FullName is null.
					if (t.IsEnum || t.BaseType == null || (t.BaseType.FullName ?? "").Contains("System.Windows.Markup.")
						|| (t.BaseType.FullName ?? "").Contains("Delegate"))
						continue;
					// Where/Count over the exact-name list: a single equal entry is enough to skip
					// the type.
					if (classEqualToSkip.Where(x => t.Name.Equals(x)).Count() > 0)
						continue;
					if (classContainsToSkip.Where(x => t.Name.Contains(x)).Count() > 0)
						continue;
					// Only the direct base type is compared with Window and UserControl. Those
					// direct subclasses are left to WriteUI_XML, while a class that derives from a
					// Window subclass is still treated here as an ordinary class.
					if (!t.IsPublic)
						continue;
					if (typeof(Window) == t.BaseType)
						continue;
					if (typeof(UserControl) == t.BaseType)
						continue;

					WriteAttributes_XML(path, t);
					WriteMessages_XML(path, t, false);
				}
			}
			catch (Exception ex)
			{
				EventLoggerAndDebug.Logger.Log(ex, DebugLevel.Exception);
			}
		}

		private void WriteSpecificClass_XML(string path, Type t)
		{
			// Other public classes get both the attribute file and the message rewrite of their
			// .cs file. A public direct UserControl subclass gets only its .xaml.cs rewritten and
			// no controls file. Window subclasses and non-public types produce nothing.
			if (t.IsPublic && (typeof(Window) != t.BaseType) && (typeof(UserControl) != t.BaseType))
			{
				WriteAttributes_XML(path, t);
				WriteMessages_XML(path, t, false);
			}
			else if (t.IsPublic && (typeof(UserControl) == t.BaseType))
			{
				WriteMessages_XML(path, t, true);
			}
		}



		/// <summary>
		/// There is no try block here, so a load failure stops the whole UI pass; a window or
		/// control whose constructor fails is logged and skipped.
		/// </summary>
		private void WriteUI_XML(string path, string assembly)
		{
			Type[] types;
			Assembly ass = Assembly.Load(assembly);
			types = ass.GetTypes();
			// Same filters as the class pass, except that delegate-derived types are not excluded.
			// Only direct Window and UserControl subclasses produce output; every other type falls
			// through both branches.
			foreach (Type t in types)
			{
				if (t.IsEnum || t.BaseType == null || (t.BaseType.FullName ?? "").Contains("System.Windows.Markup."))
					continue;
				if (classEqualToSkip.Where(x => t.Name.Equals(x)).Count() > 0)
					continue;
				if (classContainsToSkip.Where(x => t.Name.Contains(x)).Count() > 0)
					continue;
				if (!t.IsPublic)
					continue;

				if (typeof(Window) == t.BaseType)
				{
					// The controls file is written first and the messages are then appended to it.
					// If no named element produced an entry, that file was deleted, and the
					// message step creates a new one instead.
					WriteControls_WindowUI_XML(path, t);
					WriteMessages_XML(path, t, true);
				}
				else if (typeof(UserControl) == t.BaseType)
				{
					WriteControls_UserControl_XML(path, t);
					WriteMessages_XML(path, t, true);
				}
			}
		}

		private void WriteMessages_XML(string path, Type t, bool isXaml)
		{
			// Key shared by the dictionary file name and the first GetMsg argument. Namespace A.B
			// with type C gives A.B$C, and the file name A.B$C.xml.
			string classType = t.Namespace + "$" + t.Name;

			// Windows and user controls keep their code in the .xaml.cs file beside the XAML, so
			// the isXaml flag selects that name.
			string sourceName = isXaml ? t.Name + ".xaml.cs" : t.Name + ".cs";
			string destName = sourceName;

			// Namespace dots become folder levels: A.B maps to A\B under the mirror root and to
			// \A\B under the source root.
			string destPath = tempPath + t.Namespace.Replace(".", @"\");
			string sourcePath = projectPath + @"\" + t.Namespace.Replace(".", @"\");
			string[] sourceFileName = null;
			string[] destFileName = null;
			if (Directory.Exists(sourcePath))
			{
				// Searches the whole subtree, so a file with the same name in a deeper folder also
				// matches. Only the first hit is used later.
				sourceFileName = Directory.GetFiles(sourcePath, sourceName, SearchOption.AllDirectories).ToArray<string>();
			}
			if (Directory.Exists(destPath))
			{
				destFileName = Directory.GetFiles(destPath, destName, SearchOption.AllDirectories).ToArray<string>();
			}
			// Fallback when either tree lacks the namespace folder or the file: search the folder
			// named after the assembly's module file with .dll/.exe removed. One module name is
			// remapped to a different folder. These searches are not guarded by Directory.Exists,
			// so a missing folder throws out of this method.
			if (sourceFileName == null || destFileName == null || sourceFileName.Length == 0 || destFileName.Length == 0)
			{
				string className = t.Assembly.ManifestModule.Name.Replace(".dll", "").Replace(".exe", "");
				if (className == "ModelManagement")
					className = "ModelDrawer";

				destPath = tempPath + className;
				sourcePath = projectPath + @"\" + className;

				sourceFileName = Directory.GetFiles(sourcePath, sourceName, SearchOption.AllDirectories).ToArray<string>();
				destFileName = Directory.GetFiles(destPath, destName, SearchOption.AllDirectories).ToArray<string>();
			}
			// The source exists but the mirror has no copy. This is logged, and a target path is
			// built by swapping the source folder prefix for the mirror folder in the first source
			// hit, so a file at sourcePath\Sub\C.cs is written to destPath\Sub\C.cs.
			if (sourceFileName.Length > 0 && destFileName.Length == 0)
			{
				EventLoggerAndDebug.Logger.Log("Error200 in WriteMessages_XML: " + sourceName, DebugLevel.Exception);
				destFileName = new string[] { sourceFileName[0].Replace(sourcePath, destPath) };
			}
			// Nothing was found on one side even after the fallback. This is logged, no file is
			// rewritten and no messages are added.
			if (sourceFileName.Length == 0 || destFileName.Length == 0)
			{
				EventLoggerAndDebug.Logger.Log("Error100 in WriteMessages_XML: " + sourceName, DebugLevel.Exception);
			}
			if (sourceFileName.Length > 0 && destFileName.Length > 0)
			{

				// Both names now become full paths. From here on the first search result stands
				// for the type.
				sourceName = sourceFileName[0];
				destName = destFileName[0];


				// A literal is kept unchanged if it contains any of these substrings, compared
				// case-sensitively. "icon.png" is kept because it contains ".png", and any text
				// with an underscore is kept because of "_".
				List<string> NoNeed = new List<string>();
				NoNeed.Add("_");
				NoNeed.Add("pack://");
				NoNeed.Add("AnalysisKey");
				NoNeed.Add("#");
				NoNeed.Add("ParentKey");
				NoNeed.Add("dbo.");
				NoNeed.Add(".txt");
				NoNeed.Add(".hsr");
				NoNeed.Add(".hrr");
				NoNeed.Add(".xml");
				NoNeed.Add(".doc");
				NoNeed.Add(".docx");
				NoNeed.Add(".xls");
				NoNeed.Add(".xlsx");
				NoNeed.Add(".dxf");
				NoNeed.Add(".pdf");
				NoNeed.Add(".ico");
				NoNeed.Add(".png");
				NoNeed.Add(".jpg");
				NoNeed.Add(".jpeg");
				NoNeed.Add("Tag");
				NoNeed.Add(".csv");

				// A literal is kept unchanged if its trimmed text equals one of these entries,
				// ignoring case. "CM" matches "cm", but "5 cm" does not match.
				List<string> NoNeedEqual = new List<string>();
				NoNeedEqual.Add("Combination");
				NoNeedEqual.Add("schema");
				NoNeedEqual.Add("noschema");
				NoNeedEqual.Add("position");
				NoNeedEqual.Add("zero");
				NoNeedEqual.Add("SolverHistra.exe");
				NoNeedEqual.Add(@"run \""");
				NoNeedEqual.Add(@"\\");
				NoNeedEqual.Add(@"\""");
				NoNeedEqual.Add(", ");
				NoNeedEqual.Add(@"\");
				NoNeedEqual.Add(@"""_""");
				NoNeedEqual.Add("deg");
				NoNeedEqual.Add("---");
				NoNeedEqual.Add(";1;");
				NoNeedEqual.Add("<$");
				NoNeedEqual.Add("$>");
				NoNeedEqual.Add("cm");
				NoNeedEqual.Add("km");
				NoNeedEqual.Add("kg");
				NoNeedEqual.Add("gm");
				NoNeedEqual.Add("degree");
				NoNeedEqual.Add("0.00");

				// Any source line containing one of these substrings is copied verbatim, and
				// block-comment tracking is not updated for it. Matching is by substring, so
				// "case" also hits longer words that contain it, and the repeated ".Equals(" entry
				// changes nothing.
				List<string> NoNeedRigaInt = new List<string>();
				NoNeedRigaInt.Add("DllImport");
				NoNeedRigaInt.Add("Logger.Log");
				NoNeedRigaInt.Add("Uri");
				NoNeedRigaInt.Add("[DisplayName(");
				NoNeedRigaInt.Add("[Description(");
				NoNeedRigaInt.Add("[DefaultVal(");
				NoNeedRigaInt.Add("SetBrowsableAttribute(");
				NoNeedRigaInt.Add("[ContentProperty(");
				NoNeedRigaInt.Add("[Category(");
				NoNeedRigaInt.Add("[EscludiName(");
				NoNeedRigaInt.Add(".Equals(");
				NoNeedRigaInt.Add(".Contains");
				NoNeedRigaInt.Add("const");
				NoNeedRigaInt.Add("doGetImageSourceFromResource(");
				NoNeedRigaInt.Add("doGetIcon(");
				NoNeedRigaInt.Add("doGetImage(");
				NoNeedRigaInt.Add("GetBitmapImageFromTexturesDir(");
				NoNeedRigaInt.Add("case");
				NoNeedRigaInt.Add("SetLanguage(");
				NoNeedRigaInt.Add("AppDataDir");
				NoNeedRigaInt.Add("BaseDir");
				NoNeedRigaInt.Add("NotifyPropertyChanged(");
				NoNeedRigaInt.Add("DependencyProperty");
				NoNeedRigaInt.Add(".Coefficient");
				NoNeedRigaInt.Add(".Columns");
				NoNeedRigaInt.Add(".Rows");
				NoNeedRigaInt.Add("row[");
				NoNeedRigaInt.Add("dr[");
				NoNeedRigaInt.Add(".Equals(");
				NoNeedRigaInt.Add(".Binding(");
				NoNeedRigaInt.Add("SetReadOnlyAttribute(");
				NoNeedRigaInt.Add("info.");
				NoNeedRigaInt.Add("AddColInGrid(");


				// Collects key to literal text for this type, sorted by key. The four-digit format
				// keeps numeric order up to Msg9999; beyond that, Msg10000 would sort before
				// Msg2000.
				SortedList<string, string> dict = new SortedList<string, string>();
				string txtinizio;
				// Numbering restarts at 1 for each type. Keys are unique only within one class
				// key, which is why GetMsg receives both.
				int num = 0;
				// The mirror file is overwritten, not appended to. Every input line is written to
				// it, whether or not it changed.
				using (StreamWriter sw = new StreamWriter(destName, false))
				{

					using (StreamReader sr = new StreamReader(sourceName))
					{

						bool CommentFind = false;
						int numRiga = 0;
						// Reads one line per iteration and stops once the reader reports the end
						// of the stream after a line.
						do
						{
							numRiga++;
							string line2 = sr.ReadLine();
							string line = line2;
							if (NoNeedRigaInt.Where(x => line.Contains(x)).Count() > 0)
                            {
								// è in Aggiunto il codice delle righe chiavi da saltare
								sw.WriteLine(line);
								sw.Flush();
							}
							else
                            {
								if (line.Contains("/*"))
									CommentFind = true;

								// Only a line whose trimmed text is exactly InitializeComponent();
								// gets the LanguageManager.Language.InitWindow(this) call appended
								// on the same line.
								if (line.Trim().Equals("InitializeComponent();"))
									line += " LanguageManager.Language.InitWindow(this);";

								if (CommentFind == false)
								{
									int qPresenti = 0;
									int IndexDopio = line.IndexOf("//");
									int IndexSingolo = line.IndexOf("://");
									while (IndexSingolo > -1 && IndexDopio - IndexSingolo == 1)
									{
										int StartDopio = IndexDopio + 1;
										IndexDopio = line.IndexOf("//", StartDopio);
										IndexSingolo = line.IndexOf("://", StartDopio);
									}
									// Literals are considered only when the first quote comes
									// before the line comment. Quotes after the comment start are
									// never touched.
									int index = line.IndexOf('\"');
									if (line != "" && index > -1)
									{
										if (IndexDopio == -1 || index < IndexDopio)
										{
											int AltriQUbicati = 0;

											// i walks the quote positions while index holds the
											// current opening quote, so each pass with i > index
											// takes line[index..i] as a candidate literal. The
											// first pass has i == index and does nothing.
											for (int i = index; i > -1; i = line.IndexOf('\"', i + 1))
											{
												// Once index has reached -1, the next IndexOf
												// restarts from position 0. This guard keeps the
												// quotes found after that from being processed.
												if (index > -1 && i > index)
												{
													if (IndexDopio == -1 || index < IndexDopio)
													{

														try
														{
															// txtinizio keeps the quotes and is the exact text
															// that gets replaced. txt2 is the untrimmed inner
															// text that is stored. txtTrim is used only for the
															// filters.
															txtinizio = line.Substring(index, i - index + 1);
															string txt2 = txtinizio.Substring(1, txtinizio.Length - 2); // tolgo apici iniziali e finali
															string txtTrim = txt2.Trim();
															// A literal that is wholly a word character followed
															// by digits counts as a code and is kept. "P10"
															// matches with length 3 and is kept. In "Page 10"
															// the match is "10", length 2 against 7, so it is
															// still eligible.
															string qUbicati = Regex.Match(txtTrim, @"\w\d+").Value;
															// Likewise, a literal that is exactly a word
															// character, a space and "=" (such as "x =") is
															// kept.
															string qUbicati2 = Regex.Match(txtTrim, @"\w =").Value;

															// A literal made of two backslashes is emptied, so
															// the length check below fails. It is still counted
															// in qPresenti.
															if (txtTrim == @"\\")
															{
																txtTrim = "";
															}
															else if (line.Substring(i - 1, 2) == "\\\"")
															{
																// The quote at i is preceded by a backslash, so it
																// is escaped and the literal is not finished. It is
																// counted so that index can later be moved past it,
																// and the scan goes on to the next quote with the
																// same opening.
																AltriQUbicati++;
																continue;
															}
															// Counts literals seen on this line. Only the first
															// one matters for the attribute-setter exception
															// below.
															qPresenti++;
															// Eligible literals are longer than one character
															// after trimming, contain no NoNeed entry, equal no
															// NoNeedEqual entry, and are not wholly matched by
															// either pattern.
															if (txtTrim.Length > 1 && (NoNeed.FirstOrDefault(x => txtTrim.Contains(x)) == null) && (NoNeedEqual.FirstOrDefault(x => x.ToLower() == txtTrim.ToLower()) == null)
																&& qUbicati.Length != txtTrim.Length && qUbicati2.Length != txtTrim.Length)
															{
																// On lines that call SetDisplayNameAttribute,
																// SetDescriptionAttribute, SetDimensionAttribute or
																// SetValidateAttribute, the first literal is always
																// kept. Later literals on those lines can still be
																// replaced.
																if (qPresenti != 1 || !line.Contains("SetDisplayNameAttribute("))
																	if (qPresenti != 1 || !line.Contains("SetDescriptionAttribute("))
																		if (qPresenti != 1 || !line.Contains("SetDimensionAttribute("))
																			if (qPresenti != 1 || !line.Contains("SetValidateAttribute("))
																			{
																				++num;
																				string key = "Msg" + num.ToString("0000");
																				dict.Add(key, txt2);
																				// Builds the lookup call that replaces the literal,
																				// for example
																				// LanguageManager.Language.GetMsg("A.B$C",
																				// "Msg0001").
																				string txt3 = @"LanguageManager.Language.GetMsg(""" + classType + @""", """ + key + @""")";
																				// The literal starts at index, so the first
																				// occurrence searched from there is this one and not
																				// an earlier identical text.
																				line = ReplaceFirstOccurrence(line, txtinizio, txt3, index);
																				// The inserted call holds exactly four quotes, so
																				// five steps from the old opening reach the next
																				// literal's opening. For Show("Error", x) the line
																				// becomes
																				// Show(LanguageManager.Language.GetMsg("A.B$C",
																				// "Msg0001"), x). The fifth step finds no quote,
																				// index becomes -1 and the scan of this line ends.
																				for (int j = 0; j < 5; j++)
																				{
																					index = line.IndexOf('\"', index + 1);
																				}

																				// The loop step then moves i to the first quote
																				// after the new opening.
																				i = index;
																				continue;
																			}
															}
															// This literal is kept. Stepping over the escaped
															// quotes, the closing quote and one more quote lands
															// on the next opening. With no escapes that is two
															// steps: closing, then the next opening.
															AltriQUbicati = AltriQUbicati + 2;
															for (int j = 0; j < AltriQUbicati; j++)
															{
																index = line.IndexOf('\"', index + 1);
															}

															AltriQUbicati = 0;
															i = index;
														}
														catch (Exception ex)
														{
															// Errors such as a literal at the very start of a
															// line (Substring at i - 1) or a failed replacement
															// are logged. The scan then carries on, and the line
															// is still written.
															EventLoggerAndDebug.Logger.Log(ex, DebugLevel.Exception);
														}

													}
												}
											}
										}
									}
								}

								if (line.Contains("*/"))
									CommentFind = false;

								// Flushing after every line keeps the mirror file current up to
								// the last line handled if a later step throws.
								sw.WriteLine(line);
								sw.Flush();
							}
						} while (!sr.EndOfStream);
                    }
				}

				// Runs only after both streams are closed. An empty dictionary leaves the XML file
				// untouched.
				WriteMessages_XML(path, t, dict);
			}
		}

		private void WriteMessages_XML(string path, Type t, SortedList<string, string> dict)
		{
			// With no replaced literals, no file is created or changed.
			if (dict.Count == 0)
				return;
			// Same file name as the attribute and control writers use, so messages land in the
			// file they created earlier in this run.
			string filePath = path + t.Namespace + "$" + t.Name + ".xml";

			if (File.Exists(filePath))
				WriteMessages_AddXML(filePath, t, dict);
			else
				WriteMessages_NewXML(filePath, t, dict);
		}

		/// <summary>
		/// Adds a new Messages element under the type's node in both the it and en sections of an
		/// existing file. The earlier writers recreate the file in the same run, so that node
		/// normally has no Messages yet. The node is looked up by the plain type name.
		/// </summary>
		private void WriteMessages_AddXML(string filePath, Type t, SortedList<string, string> dict)
		{

			Translator translator = new Translator();
			XmlDocument xDoc = new XmlDocument();
			xDoc.Load(filePath);

			XmlNode Root = xDoc.SelectSingleNode("Root");

			for (int i = 0; i < 2 ; i++)
			{
				XmlNode Node = xDoc.SelectSingleNode("/Root/Dictionary[@Language='" + (i == 0 ? "it" : "en") + "']/" + t.Name);

				XmlNode childNode1 = xDoc.CreateElement("Messages");
				foreach (KeyValuePair<string, string> item in dict)
				{
					XmlNode childNode2 = xDoc.CreateElement(item.Key);
					XmlElement childNode3;
					childNode3 = xDoc.CreateElement("Text");

					childNode3.SetAttribute("IsValidated", i == 0 ? "No" : "Yes");
					string text = item.Value;
					// The text is escaped here, and InnerText escapes again when saved. A "<" in a
					// literal ends up in the file as "&amp;lt;" and reads back as "&lt;".
					text = System.Security.SecurityElement.Escape(text);
					// The control character 0x11 is written as the word Phi in both sections.
					text = text.Replace("\x11", " Phi ");
					if (i == 0)
					{
						// The it section receives Translator output and the en section receives
						// the text as collected, which matches the IsValidated flags set above.
						childNode3.InnerText = translator.Translate(text, "it", "en");
					}
					else
					{
						childNode3.InnerText = text;
					}
					childNode2.AppendChild(childNode3);
					childNode1.AppendChild(childNode2);
				}
				Node.AppendChild(childNode1);
			}

			xDoc.Save(filePath);

		}

		/// <summary>
		/// Creates a file with the same layout AddXML produces: Root, Dictionary[Language], the
		/// type name, Messages, MsgNNNN, Text. Here &lt; and &gt; become the words less and greater
		/// instead of being escaped, so "a&lt;b" is stored as "a less b".
		/// </summary>
		private void WriteMessages_NewXML(string filePath, Type t, SortedList<string, string> dict)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			settings.IndentChars = "\t";
			// XmlWriter.Create overwrites any existing file at this path. Close at the end flushes
			// it.
			XmlWriter xmlWriter = XmlWriter.Create(filePath, settings);
			xmlWriter.WriteStartDocument();
			xmlWriter.WriteStartElement("Root");

			for (int i = 0; i < 2; i++)
			{
				xmlWriter.WriteStartElement("Dictionary");
				xmlWriter.WriteAttributeString("Language", i == 0 ? "it" : "en");
				xmlWriter.WriteStartElement(t.Name);

				xmlWriter.WriteStartElement("Messages");
				foreach (KeyValuePair<string, string> item in dict)
				{
					xmlWriter.WriteStartElement(item.Key);
					xmlWriter.WriteStartElement("Text");
					string txt2 = item.Value;
					txt2 = txt2.Replace("<", " less ");
					txt2 = txt2.Replace(">", " greater ");
					txt2 = txt2.Replace("\x11", " Phi ");
					if (i == 0)
					{
						xmlWriter.WriteAttributeString("IsValidated", "No");
						// Goes through WriteString, so the it section holds the translated text
						// and the en section the original.
						WriteString(xmlWriter, txt2);
					}
					else
					{
						xmlWriter.WriteAttributeString("IsValidated", "Yes");
						xmlWriter.WriteString(txt2);
					}
					xmlWriter.WriteEndElement();
					xmlWriter.WriteEndElement();
				}
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndElement();
			}
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndDocument();
			xmlWriter.Close();


		}

		/// <summary>
		/// Always deletes and rewrites the type's file, even when the type has no captioned
		/// properties, so a file exists for each processed class before its messages are appended.
		/// </summary>
		private void WriteAttributes_XML(string path, Type t)
		{
			string filePath = path + t.Namespace + "$" + t.Name + ".xml";

			if (File.Exists(filePath))
                File.Delete(filePath);

				XmlWriterSettings settings = new XmlWriterSettings();
				settings.Indent = true;
				settings.IndentChars = "\t";
				XmlWriter xmlWriter = XmlWriter.Create(filePath, settings);
				xmlWriter.WriteStartDocument();
				xmlWriter.WriteStartElement("Root");
				// Properties without a Browsable attribute also pass this filter, because
				// BrowsableAttribute's default is true. Only properties marked Browsable(false)
				// are left out.
				Attribute[] attributes = new Attribute[] { new BrowsableAttribute(true) };
				for (int i = 0; i < 2; i++)
				{
					xmlWriter.WriteStartElement("Dictionary");
					xmlWriter.WriteAttributeString("Language", i == 0 ? "it" : "en");
					// EncodeName turns characters that are not valid in element names into
					// escapes. A generic type named Foo`1 becomes Foo_x0060_1.
					xmlWriter.WriteStartElement(XmlConvert.EncodeName(t.Name));

					xmlWriter.WriteStartElement("Attributes");
					foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(t, attributes))
					{
						// A property without a DisplayNameAttribute still reports its own name as
						// DisplayName, so in practice almost every browsable property gets an
						// entry here. Description is empty unless set.
						if (pd.DisplayName != "" || pd.Description != "")
						{
							// The property name becomes the element name. ReadXML looks entries up
							// with the same pd.Name.
							xmlWriter.WriteStartElement(pd.Name);
							if (pd.DisplayName != "")
							{
								xmlWriter.WriteStartElement("DisplayName");
								if (i == 0)
								{
									xmlWriter.WriteAttributeString("IsValidated", "No");
									WriteString(xmlWriter, pd.DisplayName);
								}
								else
								{
									xmlWriter.WriteAttributeString("IsValidated", "Yes");
									xmlWriter.WriteString(pd.DisplayName);
								}

								xmlWriter.WriteEndElement();
							}
							if (pd.Description != "")
							{
								xmlWriter.WriteStartElement("Description");
								if (i == 0)
								{
									xmlWriter.WriteAttributeString("IsValidated", "No");
									WriteString(xmlWriter, pd.Description);
								}
								else
								{
									xmlWriter.WriteAttributeString("IsValidated", "Yes");
									xmlWriter.WriteString(pd.Description);
								}

								xmlWriter.WriteEndElement();
							}
							xmlWriter.WriteEndElement();
						}
					}
					xmlWriter.WriteEndElement();
					xmlWriter.WriteEndElement();
					xmlWriter.WriteEndElement();
				}
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndDocument();
				xmlWriter.Close();

        }

		/// <summary>
		/// Every it-section text passes through here. A new Translator is created for each call,
		/// and its result is written unchanged.
		/// </summary>
		private void WriteString(XmlWriter xmlWriter, string txt)
		{
			Translator translator = new Translator();
			string traduzione = translator.Translate(txt, "it", "en");
			xmlWriter.WriteString(traduzione);
		}

		/// <summary>
		/// Same type filter as WriteClass_XML, with ReadXML called for each type that passes. An
		/// exception ends the loop for the rest of the assembly.
		/// </summary>
		private void ReadClass_XML(string assembly)
		{
			Type[] types;

			try
			{
				Assembly ass = Assembly.Load(assembly);
				types = ass.GetTypes();

				foreach (Type t in types)
				{
					if (t.IsEnum || t.BaseType == null || (t.BaseType.FullName ?? "").Contains("System.Windows.Markup.")
						|| (t.BaseType.FullName ?? "").Contains("Delegate"))
						continue;
					if (classContainsToSkip.Where(x => t.Name.Contains(x)).Count() > 0)
						continue;
					if (classEqualToSkip.Where(x => t.Name.Equals(x)).Count() > 0)
						continue;
					if (!t.IsPublic)
						continue;
					if (typeof(Window) == t.BaseType)
						continue;
					if (typeof(UserControl) == t.BaseType)
						continue;
					ReadXML(t);
				}
			}
			catch (Exception ex)
			{
				EventLoggerAndDebug.Logger.Log(ex, DebugLevel.Exception);
			}
		}

		/// <summary>
		/// Covers fewer assemblies than the write pass.
		/// </summary>
		internal void ReadXMLdoc()
		{
			ReadClass_XML("ModelLibrary");
			ReadClass_XML("Histra");
			ReadClass_XML("IDEcontrols");
			ReadClass_XML("SolverRuntime");
			ReadClass_XML("SeismicVulnerabiltyLibrary");
			ReadClass_XML("ReportLibrary");
		}

		/// <summary>
		/// The file under the binaries folder only gates the work. The values come from
		/// LanguageManager.Language.GetFromDictionary using the class key, the property name, the
		/// element and the Attributes section. A null result leaves that attribute as it is.
		/// </summary>
		public void ReadXML(Type t)
		{
			string classType = t.Namespace + "$" + t.Name;

			string filePath = BinPathXML + classType + ".xml";

			Attribute[] attributes = new Attribute[] { new BrowsableAttribute(true) };
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(t, attributes);

			if (File.Exists(filePath))
			{

				foreach (PropertyDescriptor pd in properties)
				{
					string value = LanguageManager.Language.GetFromDictionary(classType, pd.Name, "DisplayName", "Attributes", true);
					if (value != null)
					{
						this.SetDisplayNameAttribute(t, pd, value);
					}
					value = LanguageManager.Language.GetFromDictionary(classType, pd.Name, "Description", "Attributes", true);
					if (value != null)
					{
						this.SetDescriptionAttribute(t, pd, value);
					}
				}
			}
		}

		/// <summary>
		/// Takes the DisplayNameAttribute object the descriptor reports and overwrites its private
		/// _displayName field through reflection. If no field of that name exists, nothing happens.
		/// The type parameter is not read.
		/// </summary>
		public void SetDisplayNameAttribute(Type type, PropertyDescriptor property, string value)
		{

			DisplayNameAttribute writable = ((DisplayNameAttribute)property.Attributes[typeof(DisplayNameAttribute)]);
			FieldInfo fld = writable.GetType().GetField("_displayName", BindingFlags.NonPublic | BindingFlags.Instance);
			if (fld != null)
				fld.SetValue(writable, value);
		}

		public void SetDescriptionAttribute(Type type, PropertyDescriptor property, string value)
		{
			DescriptionAttribute writable = ((DescriptionAttribute)property.Attributes[typeof(DescriptionAttribute)]);
			// Same technique for DescriptionAttribute, through its private description field.
			FieldInfo fld = writable.GetType().GetField("description", BindingFlags.NonPublic | BindingFlags.Instance);
			if (fld != null)
				fld.SetValue(writable, value);
		}

		/// <summary>
		/// Starts from Content, so the control itself is not in the list, only the elements under
		/// it.
		/// </summary>
		public List<FrameworkElement> GetAllChild(UserControl uc)
		{
			return GetLogicalChildCollection<FrameworkElement>(uc.Content);
		}

		public List<FrameworkElement> GetAllChild(Window w)
		{
			return GetLogicalChildCollection<FrameworkElement>(w.Content);
		}

		/// <summary>
		/// Entry point of the recursion. The result list is shared by every level and filled in
		/// place.
		/// </summary>
		private List<T> GetLogicalChildCollection<T>(object parent) where T : DependencyObject
		{
			List<T> logicalCollection = new List<T>();
			GetLogicalChildCollection<T>(parent as DependencyObject, logicalCollection);
			return logicalCollection;
		}

		/// <summary>
		/// Depth-first: a parent is added before its children. Children that are not
		/// DependencyObjects, such as plain text content, are neither added nor descended. Elements
		/// that are not T are still descended, so a FrameworkElement inside a plain content element
		/// is still found.
		/// </summary>
		private void GetLogicalChildCollection<T>(DependencyObject parent, List<T> logicalCollection) where T : DependencyObject
		{
			foreach (object obj in LogicalTreeHelper.GetChildren(parent))
			{
				if (obj is DependencyObject)
				{
					DependencyObject child = obj as DependencyObject;
					if (obj is T)
					{
						logicalCollection.Add(obj as T);
					}
					GetLogicalChildCollection<T>(child, logicalCollection);
				}
			}
		}

		/// <summary>
		/// The control is built through its parameterless constructor so that its XAML content
		/// exists. If construction fails, the failure is logged and no controls file is written.
		/// </summary>
		private void WriteControls_UserControl_XML(string path, Type t)
		{
			UserControl usr;
			try
			{
				usr = (UserControl)Activator.CreateInstance(t);
			}
			catch (Exception ex)
			{
				EventLoggerAndDebug.Logger.Log(ex, DebugLevel.Exception);
				return;
			}

			string filePath = path + t.Namespace + "$" + t.Name + ".xml";


			List<FrameworkElement> list = GetAllChild(usr);

			WriteControls_UI_XML(filePath, t, list, "");
		}

		private void WriteControls_WindowUI_XML(string path, Type t)
		{
			Window w;
			try
			{
				w = (Window)Activator.CreateInstance(t);
			}
			catch (Exception ex)
			{
				EventLoggerAndDebug.Logger.Log(ex, DebugLevel.Exception);
				return;
			}

			string filePath = path + t.Namespace + "$" + t.Name + ".xml";


			List<FrameworkElement> list = GetAllChild(w);

			// The window title becomes the WindowTitle entry. User controls pass an empty title,
			// so they get none.
			WriteControls_UI_XML(filePath, t, list, w.Title);
		}



		/// <summary>
		/// Only logs; it writes nothing. Each unnamed element that carries a caption or tooltip
		/// produces a warning, because the writer drops every element with an empty Name. The first
		/// type branch that matches wins.
		/// </summary>
		private void CheckControls_UI_XML(string filePath, Type t, List<FrameworkElement> list)
		{
			if (list.Count == 0)
				return;

			string content = "";
			string tooltip = "";

			bool ExceptionFind = false;

			foreach (FrameworkElement it in list)
			{
				try
				{
					// The flag and texts are reset per element so that one element's findings do
					// not leak into the next warning.
					ExceptionFind = false;
					content = "";
					tooltip = "";
					if (it is MenuItem)
					{
						MenuItem it2 = (MenuItem)((object)it);
						if (it2.Header != null && it2.Header.ToString() != "")
						{
							if (it.Name == "")
								ExceptionFind = true;
							content = it2.Header.ToString();
						}
						if (it2.ToolTip != null && it2.ToolTip.ToString() != "")
						{
							if (it.Name == "")
								ExceptionFind = true;
							tooltip = it2.ToolTip.ToString();
						}
					}
					else if (it is Label)
					{
						Label it2 = (Label)((object)it);

						if (it2.Content != null && it2.Content.ToString() != "")
						{
							if (it.Name == "")
								ExceptionFind = true;
							content = it2.Content.ToString();
						}
						if (it2.ToolTip != null && it2.ToolTip.ToString() != "")
						{
							if (it.Name == "")
								ExceptionFind = true;
							tooltip = it2.ToolTip.ToString();
						}
					}
					else if (it is CommonIDEControls.CustomStandard.UnitsControl)
					{
						CommonIDEControls.CustomStandard.UnitsControl it2 = (CommonIDEControls.CustomStandard.UnitsControl)((object)it);
						if (it2.ToolTip != null && it2.ToolTip.ToString() != "")
						{
							if (it.Name == "")
								ExceptionFind = true;
							tooltip = it2.ToolTip.ToString();
						}
					}
					else if (it is ListView)
					{
						ListView it2 = (ListView)((object)it);
						if (it2.View != null)
						{
							// Casting View to GridView throws for other view types. The catch logs
							// it and moves on to the next element.
							foreach (GridViewColumn gridViewColumn in ((GridView)it2.View).Columns)
							{
								if (gridViewColumn.Header != null && gridViewColumn.Header.ToString() != "")
								{
									if (it.Name == "")
										ExceptionFind = true;
									content += gridViewColumn.Header.ToString();
								}
							}
						}
					}
					else if (it is TabControl)
					{
						TabControl it2 = (TabControl)((object)it);
						if (it2.Items != null && it2.Items.Count > 0)
						{
							// Warns only for unnamed tabs that have a real header. The
							// TabControl's own name is not checked, and a non-TabItem item throws
							// here and is caught.
							foreach (TabItem gridViewColumn in it2.Items)
							{
								if (gridViewColumn.Name == "" && gridViewColumn.Header != null && gridViewColumn.Header.ToString() != ""
									&& !gridViewColumn.Header.ToString().Contains("System.Windows"))
								{
									ExceptionFind = true;
									content = gridViewColumn.Header.ToString();
								}
							}
						}
					}
					else if (it is DataGrid)
					{
						DataGrid it2 = (DataGrid)((object)it);
						if (it2.Name != null && it2.Name.ToString() != "")
						{
							if (it.Name == "")
								ExceptionFind = true;
							content = it2.Name.ToString();
						}
						if (it2.ToolTip != null && it2.ToolTip.ToString() != "")
						{
							if (it.Name == "")
								ExceptionFind = true;
							tooltip = it2.ToolTip.ToString();
						}
					}
					else if (it is TextBlock)
					{
						TextBlock it2 = (TextBlock)((object)it);
						if (it2.Text != null && it2.Text.ToString() != "")
						{
							if (it.Name == "")
								ExceptionFind = true;
							content = it2.Text.ToString();
						}
						if (it2.ToolTip != null && it2.ToolTip.ToString() != "")
						{
							if (it.Name == "")
								ExceptionFind = true;
							tooltip = it2.ToolTip.ToString();
						}
					}
					else if (it is GroupBox)
					{
						GroupBox it2 = ((GroupBox)((object)it));
						if (it2.Header != null && it2.Header.ToString() != "")
						{
							if (it.Name == "")
								ExceptionFind = true;
							content = it2.Header.ToString();
						}
						if (it2.ToolTip != null && it2.ToolTip.ToString() != "")
						{
							if (it.Name == "")
								ExceptionFind = true;
							tooltip = it2.ToolTip.ToString();
						}
					}

					else if (it is Image)
					{
						Image it2 = ((Image)((object)it));
						if (it2.ToolTip != null && it2.ToolTip.ToString() != "")
						{
							if (it.Name == "")
								ExceptionFind = true;
							content = it2.ToolTip.ToString();
						}
						if (it2.ToolTip != null && it2.ToolTip.ToString() != "")
						{
							if (it.Name == "")
								ExceptionFind = true;
							tooltip = it2.ToolTip.ToString();
						}
					}
					else if (it is RadioButton)
					{
						RadioButton it2 = (RadioButton)((object)it);
						if (it2.Content != null && it2.Content.ToString() != "")
						{
							if (it.Name == "")
								ExceptionFind = true;
							content = it2.Content.ToString();
						}
						if (it2.ToolTip != null && it2.ToolTip.ToString() != "")
						{
							if (it.Name == "")
								ExceptionFind = true;
							tooltip = it2.ToolTip.ToString();
						}
					}
					else if (it is Button)
					{
						Button it2 = (Button)((object)it);
						if (it2.Content != null && it2.Content.ToString() != "")
						{
							if (it.Name == "")
								ExceptionFind = true;
							content = it2.Content.ToString();
						}
						if (it2.ToolTip != null && it2.ToolTip.ToString() != "")
						{
							if (it.Name == "")
								ExceptionFind = true;
							tooltip = it2.ToolTip.ToString();
						}
					}
					else if (it is CheckBox)
					{
						CheckBox it2 = (CheckBox)((object)it);
						if (it2.Content != null && it2.Content.ToString() != "")
						{
							if (it.Name == "")
								ExceptionFind = true;
							content = it2.Content.ToString();
						}
						if (it2.ToolTip != null && it2.ToolTip.ToString() != "")
						{
							if (it.Name == "")
								ExceptionFind = true;
							tooltip = it2.ToolTip.ToString();
						}
					}
					else if (it is ComboBox)
					{
						// Every item is appended to content, whether or not it is a ComboBoxItem.
						// A ComboBoxItem with null Content throws and is caught.
						ComboBox it2 = (ComboBox)((object)it);
						if (it2.Items.Count > 0)
						{
							foreach (object item in it2.Items)
							{
								if (it.Name == "")
									ExceptionFind = true;
								if (it2.ToolTip != null && it2.ToolTip.ToString() != "")
									tooltip = it2.ToolTip.ToString();

								if (item is ComboBoxItem)
								{
									content += ((ComboBoxItem)(item)).Content.ToString();
								}
								else
								{
									content += item.ToString();
								}
							}
						}
					}

					// ATTENZIONE: NOME OBBLIGATORIO
					else
					{
						FrameworkElement it2 = it;
						if (it2.Name != null && it2.Name.ToString() != "")
						{
							if (it.Name == "")
								ExceptionFind = true;
							content = it2.Name.ToString();
						}
						if (it2.ToolTip != null && it2.ToolTip.ToString() != "")
						{
							if (it.Name == "")
								ExceptionFind = true;
							tooltip = it2.ToolTip.ToString();
						}
					}

					if (ExceptionFind)
                    {
						// Content holding "System.Windows" is the type name that ToString gives
						// for a non-text object, so it is dropped. A Button whose Content is an
						// Image therefore warns only if it has a tooltip.
						if (content.Contains("System.Windows"))
							content = "";
						// A single-character caption alone does not trigger the warning, but any
						// tooltip does.
						if (content.Length > 1 || tooltip.Length > 0)
							EventLoggerAndDebug.Logger.Log("CheckControls_UI_XML. Name missing in " + t.Name + " for " + it.GetType().Name + " of the content: " + content + "; Tooltip: " + tooltip + " ; ", DebugLevel.Warning);

					}
				}
				catch (Exception ex)
				{
					EventLoggerAndDebug.Logger.Log(ex, DebugLevel.Exception);
				}
			}

		}
		private void WriteControls_UI_XML(string filePath, Type t, List<FrameworkElement> list, string title)
		{
			// Runs the check before anything is deleted or written, so warnings appear even when
			// no file results.
			CheckControls_UI_XML(filePath, t, list);
			XmlWriter xmlWriter = null;
			try
			{
				// The old file is removed first, so an empty list leaves the type with no controls
				// file at all.
				if (File.Exists(filePath))
					File.Delete(filePath);

				if (list.Count == 0)
					return;

				// Counts entries over both language sections. One captioned button therefore gives
				// 2, and 0 means nothing was written.
				int qElem = 0;

				XmlWriterSettings settings = new XmlWriterSettings();
				settings.Indent = true;
				settings.IndentChars = "\t";
				xmlWriter = XmlWriter.Create(filePath, settings);
				xmlWriter.WriteStartDocument();

				xmlWriter.WriteStartElement("Root");

				for (int i = 0; i < 2; i++)
				{
					xmlWriter.WriteStartElement("Dictionary");
					xmlWriter.WriteAttributeString("Language", i == 0 ? "it" : "en");
					xmlWriter.WriteStartElement(t.Name);
					xmlWriter.WriteStartElement("Controls");
					// Title first, then one element per named control, in logical-tree order.
					PutTitle(title, xmlWriter, i);

					foreach (FrameworkElement it in list)
					{

						// Unnamed elements are skipped, because the control's Name is used as the
						// element name.
						if (it.Name != "")
						{
							// Menu items store only their header. Unlike the other branches, the
							// header is not filtered for type names and no tooltip is written.
							if (it is MenuItem)
							{
								MenuItem it2 = (MenuItem)((object)it);
								if (it2.Header != null && it2.Header.ToString() != "")
								{
									xmlWriter.WriteStartElement(it.Name);
									xmlWriter.WriteStartElement("Header");
									qElem++;
									if (i == 0)
									{
										xmlWriter.WriteAttributeString("IsValidated", "No");
										WriteString(xmlWriter, it2.Header.ToString());
									}
									else
									{
										xmlWriter.WriteAttributeString("IsValidated", "Yes");
										xmlWriter.WriteString(it2.Header.ToString());
									}
									xmlWriter.WriteEndElement();
									xmlWriter.WriteEndElement();
								}
							}
							else if (it is Label)
							{
								Label it2 = (Label)((object)it);
								if ((it2.Content != null && it2.Content.ToString() != "" && !it2.Content.ToString().Contains("System.Windows"))
									|| (it2.ToolTip != null && it2.ToolTip.ToString() != "" && !it2.ToolTip.ToString().Contains("System.Windows")))
								{
									qElem++;
									xmlWriter.WriteStartElement(it.Name);
									PutContentControl(it2, xmlWriter, i);
									PutTooltip(it2, xmlWriter, i);
									xmlWriter.WriteEndElement();
								}
							}

							else if (it is ListView)
							{
								ListView it2 = (ListView)((object)it);
								// The first loop only checks that some column has a real header,
								// so that no empty control element is opened. The second loop
								// writes one entry per such column, in column order.
								if (it2.View != null && (it2.View is GridView) && ((GridView)it2.View).Columns != null)
								{
									bool trovato = false;
									foreach (GridViewColumn gridViewColumn in ((GridView)it2.View).Columns)
									{
										if (gridViewColumn.Header != null && gridViewColumn.Header.ToString() != "" && !gridViewColumn.Header.ToString().Contains("System.Windows"))
										{
											trovato = true;
										}
									}
									if (trovato)
									{
										qElem++;
										xmlWriter.WriteStartElement(it.Name);
										foreach (GridViewColumn gridViewColumn in ((GridView)it2.View).Columns)
										{
											if (gridViewColumn.Header != null && gridViewColumn.Header.ToString() != "" && !gridViewColumn.Header.ToString().Contains("System.Windows"))
											{
												PutHeaderControl(gridViewColumn, xmlWriter, i);
											}
										}
										xmlWriter.WriteEndElement();
									}
								}
							}
							else if (it is TabControl)
							{
								TabControl it2 = (TabControl)((object)it);
								if (it2.Items != null && it2.Items.Count > 0)
								{
									bool trovato = false;
									foreach (TabItem gridViewColumn in it2.Items)
									{
										if (gridViewColumn.Header != null && gridViewColumn.Header.ToString() != "" && !gridViewColumn.Header.ToString().Contains("System.Windows"))
										{
											trovato = true;
										}
									}
									if (trovato)
									{
										qElem++;
										xmlWriter.WriteStartElement(it.Name);
										foreach (TabItem gridViewColumn in it2.Items)
										{
											if (gridViewColumn.Header != null && gridViewColumn.Header.ToString() != "" && !gridViewColumn.Header.ToString().Contains("System.Windows"))
											{
												PutHeaderControl(gridViewColumn, xmlWriter, i);
											}
										}
										xmlWriter.WriteEndElement();
									}
								}
							}
							else if (it is DataGrid)
							{
								DataGrid it2 = (DataGrid)((object)it);
								if (it2.Columns != null && it2.Columns.Count > 0)
								{
									bool trovato = false;
									foreach (DataGridColumn gridViewColumn in it2.Columns)
									{
										if (gridViewColumn.Header != null && gridViewColumn.Header.ToString() != "" && !gridViewColumn.Header.ToString().Contains("System.Windows"))
										{
											trovato = true;
										}
									}
									if (trovato)
									{
										qElem++;
										xmlWriter.WriteStartElement(it.Name);
										foreach (DataGridColumn gridViewColumn in it2.Columns)
										{
											if (gridViewColumn.Header != null && gridViewColumn.Header.ToString() != "" && !gridViewColumn.Header.ToString().Contains("System.Windows"))
											{
												PutHeaderControl(gridViewColumn, xmlWriter, i);
											}
										}
										xmlWriter.WriteEndElement();
									}
								}
							}
							else if (it is TextBlock)
							{
								TextBlock it2 = (TextBlock)((object)it);
								if ((it2.Text != null && it2.Text.ToString() != "" && !it2.Text.ToString().Contains("System.Windows"))
									|| ((it2.ToolTip != null && it2.ToolTip.ToString() != "" && !it2.ToolTip.ToString().Contains("System.Windows"))))
								{
									qElem++;
									xmlWriter.WriteStartElement(it.Name);
									PutTextControl(it2, xmlWriter, i);
									PutTooltip(it2, xmlWriter, i);
									xmlWriter.WriteEndElement();
								}
							}
							else if (it is GroupBox)
							{
								GroupBox it2 = ((GroupBox)((object)it));
								if ((it2.Header != null && it2.Header.ToString() != "" && !it2.Header.ToString().Contains("System.Windows"))
									|| (it2.ToolTip != null && it2.ToolTip.ToString() != "" && !it2.ToolTip.ToString().Contains("System.Windows")))
								{
									qElem++;
									xmlWriter.WriteStartElement(it.Name);
									PutHeaderGroupBox(it2, xmlWriter, i);
									PutTooltip(it2, xmlWriter, i);
									xmlWriter.WriteEndElement();
								}
							}

							else if (it is Image)
							{
								Image it2 = ((Image)((object)it));
								if ((it2.ToolTip != null && it2.ToolTip.ToString() != ""))
								{
									qElem++;
									xmlWriter.WriteStartElement(it.Name);
									PutTooltip(it2, xmlWriter, i);
									xmlWriter.WriteEndElement();
								}
							}
							else if (it is RadioButton)
							{
								RadioButton it2 = (RadioButton)((object)it);

								if ((it2.Content != null && it2.Content.ToString() != "" && !it2.Content.ToString().Contains("System.Windows"))
									|| (it2.ToolTip != null && it2.ToolTip.ToString() != "" && !it2.ToolTip.ToString().Contains("System.Windows")))
								{
									qElem++;
									xmlWriter.WriteStartElement(it.Name);
									PutContentControl(it2, xmlWriter, i);
									PutTooltip(it2, xmlWriter, i);
									xmlWriter.WriteEndElement();
								}
							}
							else if (it is Button)
							{
								Button it2 = (Button)((object)it);

								if ((it2.Content != null && it2.Content.ToString() != "" && !it2.Content.ToString().Contains("System.Windows"))
									|| (it2.ToolTip != null && it2.ToolTip.ToString() != "" && !it2.ToolTip.ToString().Contains("System.Windows")))
								{
									qElem++;
									xmlWriter.WriteStartElement(it.Name);
									PutContentControl(it2, xmlWriter, i);
									PutTooltip(it2, xmlWriter, i);
									xmlWriter.WriteEndElement();
								}
							}
							else if (it is CheckBox)
							{
								CheckBox it2 = (CheckBox)((object)it);
								if ((it2.Content != null && it2.Content.ToString() != "" && !it2.Content.ToString().Contains("System.Windows"))
									|| (it2.ToolTip != null && it2.ToolTip.ToString() != "" && !it2.ToolTip.ToString().Contains("System.Windows")))
								{
									qElem++;
									xmlWriter.WriteStartElement(it.Name);
									PutContentControl(it2, xmlWriter, i);
									PutTooltip(it2, xmlWriter, i);
									xmlWriter.WriteEndElement();
								}
							}
							else if (it is Expander)
							{
								Expander it2 = (Expander)((object)it);
								if ((it2.Header != null && it2.Header.ToString() != "" && !it2.Header.ToString().Contains("System.Windows"))
									|| (it2.ToolTip != null && it2.ToolTip.ToString() != "" && !it2.ToolTip.ToString().Contains("System.Windows")))
								{
									qElem++;
									xmlWriter.WriteStartElement(it.Name);
									PutHeaderExpender(it2, xmlWriter, i);
									PutTooltip(it2, xmlWriter, i);
									xmlWriter.WriteEndElement();
								}
							}
							else if (it is ComboBox)
							{
								ComboBox it2 = (ComboBox)((object)it);
								// Only ComboBoxItem entries are written; plain objects in Items
								// are ignored here. A ComboBoxItem with null Content throws, and
								// the catch then closes the writer and deletes the whole file.
								if (it2.Items.Count > 0)
								{
									bool trovato = false;
									foreach (object gridViewColumn in it2.Items)
									{
										if (gridViewColumn is ComboBoxItem)
										{
											trovato = true;
										}
									}
									if (trovato)
									{
										qElem++;
										xmlWriter.WriteStartElement(it.Name);

										foreach (object item in it2.Items)
										{
											if (item is ComboBoxItem)
											{
												ComboBoxItem item2 = (ComboBoxItem)item;
												xmlWriter.WriteStartElement("ComboBoxItem");
												if (i == 0)
												{
													xmlWriter.WriteAttributeString("IsValidated", "No");
													WriteString(xmlWriter, item2.Content.ToString());
												}
												else
												{
													xmlWriter.WriteAttributeString("IsValidated", "Yes");
													xmlWriter.WriteString(item2.Content.ToString());
												}
												xmlWriter.WriteEndElement();
											}
										}
										xmlWriter.WriteEndElement();
									}
								}
							}

							// ATTENZIONE: NOME OBBLIGATORIO
							else
							{
								// Any other named element, including UnitsControl, is stored only
								// by its tooltip.
								FrameworkElement it2 = it;
								if (it2.ToolTip != null && it2.ToolTip.ToString() != "" && !it2.ToolTip.ToString().Contains("System.Windows"))
								{
									qElem++;
									xmlWriter.WriteStartElement(it.Name);
									PutTooltip(it2, xmlWriter, i);
									xmlWriter.WriteEndElement();
								}
							}
						}
					}
					xmlWriter.WriteEndElement();
					xmlWriter.WriteEndElement();
					xmlWriter.WriteEndElement();
				}
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndDocument();
				xmlWriter.Close();
				// Removes a file that holds nothing but empty sections, so that a later message
				// step creates a new file instead of appending.
				if (qElem == 0 && File.Exists(filePath))
					File.Delete(filePath);
			}
			catch (Exception ex)
			{
				EventLoggerAndDebug.Logger.Log(ex, DebugLevel.Exception);
				// Any exception while writing leaves no partial file behind. If the failure
				// happens before the writer exists, such as in File.Delete, there is nothing to
				// close or remove.
				if (xmlWriter != null)
				{
					xmlWriter.Close();
					if (File.Exists(filePath))
						File.Delete(filePath);
				}
			}
		}

		/// <summary>
		/// The three header overloads differ only in the element name: GridViewColumn,
		/// DataGridColumn or TabItem. Their entries carry no identifier, so only their order within
		/// the control tells them apart.
		/// </summary>
		private void PutHeaderControl(GridViewColumn c, XmlWriter xmlWriter, int i)
		{
			if (c.Header != null && c.Header.ToString() != "")
			{
				xmlWriter.WriteStartElement("GridViewColumn");
				if (i == 0)
				{
					xmlWriter.WriteAttributeString("IsValidated", "No");
					WriteString(xmlWriter, c.Header.ToString());
				}
				else
				{
					xmlWriter.WriteAttributeString("IsValidated", "Yes");
					xmlWriter.WriteString(c.Header.ToString());
				}
				xmlWriter.WriteEndElement();
			}
		}

		private void PutHeaderControl(DataGridColumn c, XmlWriter xmlWriter, int i)
		{
			if (c.Header != null && c.Header.ToString() != "")
			{
				xmlWriter.WriteStartElement("DataGridColumn");
				if (i == 0)
				{
					xmlWriter.WriteAttributeString("IsValidated", "No");
					WriteString(xmlWriter, c.Header.ToString());
				}
				else
				{
					xmlWriter.WriteAttributeString("IsValidated", "Yes");
					xmlWriter.WriteString(c.Header.ToString());
				}
				xmlWriter.WriteEndElement();
			}
		}
		private void PutHeaderControl(TabItem c, XmlWriter xmlWriter, int i)
		{
			if (c.Header != null && c.Header.ToString() != "")
			{
				xmlWriter.WriteStartElement("TabItem");
				if (i == 0)
				{
					xmlWriter.WriteAttributeString("IsValidated", "No");
					WriteString(xmlWriter, c.Header.ToString());
				}
				else
				{
					xmlWriter.WriteAttributeString("IsValidated", "Yes");
					xmlWriter.WriteString(c.Header.ToString());
				}
				xmlWriter.WriteEndElement();
			}
		}

		/// <summary>
		/// GroupBox and Expander headers are both stored under a Header element.
		/// </summary>
		private void PutHeaderGroupBox(GroupBox c, XmlWriter xmlWriter, int i)
		{
			if (c.Header != null && c.Header.ToString() != "")
			{
				xmlWriter.WriteStartElement("Header");
				if (i == 0)
				{
					xmlWriter.WriteAttributeString("IsValidated", "No");
					WriteString(xmlWriter, c.Header.ToString());
				}
				else
				{
					xmlWriter.WriteAttributeString("IsValidated", "Yes");
					xmlWriter.WriteString(c.Header.ToString());
				}
				xmlWriter.WriteEndElement();
			}
		}

		private void PutHeaderExpender(Expander c, XmlWriter xmlWriter, int i)
		{
			if (c.Header != null && c.Header.ToString() != "")
			{
				xmlWriter.WriteStartElement("Header");
				if (i == 0)
				{
					xmlWriter.WriteAttributeString("IsValidated", "No");
					WriteString(xmlWriter, c.Header.ToString());
				}
				else
				{
					xmlWriter.WriteAttributeString("IsValidated", "Yes");
					xmlWriter.WriteString(c.Header.ToString());
				}
				xmlWriter.WriteEndElement();
			}
		}

		/// <summary>
		/// Content whose text contains "System.Windows" is a type name rather than a caption and is
		/// skipped, so a button holding only an image gets no Content entry.
		/// </summary>
		private void PutContentControl(ContentControl it, XmlWriter xmlWriter, int i)
		{
			if (it.Content != null && it.Content.ToString() != "" && !it.Content.ToString().Contains("System.Windows"))
			{
				xmlWriter.WriteStartElement("Content");
				if (i == 0)
				{
					xmlWriter.WriteAttributeString("IsValidated", "No");
					WriteString(xmlWriter, it.Content.ToString());
				}
				else
				{
					xmlWriter.WriteAttributeString("IsValidated", "Yes");
					xmlWriter.WriteString(it.Content.ToString());
				}
				xmlWriter.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes a DisplayName element in the same it/en pattern, and writes nothing when the text
		/// is null or empty.
		/// </summary>
		private void PutDisplayName(string it, XmlWriter xmlWriter, int i)
		{
			if (it != null && it != "")
			{
				xmlWriter.WriteStartElement("DisplayName");
				if (i == 0)
				{
					xmlWriter.WriteAttributeString("IsValidated", "No");
					WriteString(xmlWriter, it);
				}
				else
				{
					xmlWriter.WriteAttributeString("IsValidated", "Yes");
					xmlWriter.WriteString(it);
				}
				xmlWriter.WriteEndElement();
			}
		}

		/// <summary>
		/// Nothing is written for an empty title, which is what user controls pass.
		/// </summary>
		private void PutTitle(string title, XmlWriter xmlWriter, int i)
		{
			if (title != "")
			{
				xmlWriter.WriteStartElement("WindowTitle");
				if (i == 0)
				{
					xmlWriter.WriteAttributeString("IsValidated", "No");
					WriteString(xmlWriter, title);
				}
				else
				{
					xmlWriter.WriteAttributeString("IsValidated", "Yes");
					xmlWriter.WriteString(title);
				}
				xmlWriter.WriteEndElement();
			}
		}
		/// <summary>
		/// Writes the TextBlock's Text under a Text element in the same it/en pattern, without the
		/// type-name filter the other caption helpers apply.
		/// </summary>
		private void PutTextControl(TextBlock it, XmlWriter xmlWriter, int i)
		{

			if (it.Text != null && it.Text.ToString() != "")
			{
				xmlWriter.WriteStartElement("Text");
				if (i == 0)
				{
					xmlWriter.WriteAttributeString("IsValidated", "No");
					WriteString(xmlWriter, it.Text.ToString());
				}
				else
				{
					xmlWriter.WriteAttributeString("IsValidated", "Yes");
					xmlWriter.WriteString(it.Text.ToString());
				}
				xmlWriter.WriteEndElement();
			}
		}

		/// <summary>
		/// A ToolTip object's ToString includes its type name, so only plain text tooltips pass
		/// this filter and get an entry.
		/// </summary>
		private void PutTooltip(FrameworkElement it, XmlWriter xmlWriter, int i)
		{
			if (it.ToolTip != null && it.ToolTip.ToString() != "" && !it.ToolTip.ToString().Contains("System.Windows"))
			{
				xmlWriter.WriteStartElement("ToolTip");
				if (i == 0)
				{
					xmlWriter.WriteAttributeString("IsValidated", "No");
					WriteString(xmlWriter, it.ToolTip.ToString());
				}
				else
				{
					xmlWriter.WriteAttributeString("IsValidated", "Yes");
					xmlWriter.WriteString(it.ToolTip.ToString());
				}
				xmlWriter.WriteEndElement();
			}
		}
	}
}
