using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace LanguageManager
{
    /// <summary>
    /// Texts of the program in the current language, from the XML dictionaries in XmlPath: one
    /// file "Namespace$Class.xml" per class, Root/Dictionary[@Language]/Class/Section/Key/Field
    /// (sections Messages, Attributes, Controls; fields Text, DisplayName, Description, Header,
    /// Content, ToolTip, WindowTitle).
    /// </summary>
    public static class Language
    {
        static string language = "en";
        static readonly Dictionary<string, XElement> dictionaries = new Dictionary<string, XElement>();

        /// <summary>Folder of the dictionaries.</summary>
        public static string XmlPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XML");

        public static void SetLanguage(string lang)
        {
            language = lang;
            dictionaries.Clear();
        }

        // The class's dictionary of the current language, null when there is none.
        static XElement Dictionary(string classType)
        {
            if (!dictionaries.TryGetValue(classType, out XElement d))
            {
                string file = Path.Combine(XmlPath, classType + ".xml");
                string className = classType.Substring(classType.LastIndexOf('$') + 1);
                d = File.Exists(file) ? XDocument.Load(file).Root?.Elements("Dictionary")
                    .FirstOrDefault(e => (string)e.Attribute("Language") == language)?.Element(System.Xml.XmlConvert.EncodeName(className)) : null;
                dictionaries[classType] = d;
            }
            return d;
        }

        /// <summary>
        /// Text field of key in section of the class classType ("Namespace$Class"); when missing,
        /// null with nullIfMissing, else the key.
        /// </summary>
        public static string GetFromDictionary(string classType, string key, string field, string section, bool nullIfMissing)
        {
            string text = Dictionary(classType)?.Element(section)?.Element(key)?.Element(field)?.Value;
            return text ?? (nullIfMissing ? null : key);
        }

        public static string GetMsg(string classType, string key, string field, string section)
        {
            return GetFromDictionary(classType, key, field, section, false);
        }

        /// <summary>Number of characters of the texts of every dictionary in the current language.</summary>
        public static int ReadAllChars()
        {
            if (!Directory.Exists(XmlPath))
                return 0;
            return Directory.GetFiles(XmlPath, "*.xml").Select(f => Dictionary(Path.GetFileNameWithoutExtension(f)))
                .Where(d => d != null).Sum(d => d.Descendants().Where(e => !e.HasElements).Sum(e => e.Value.Length));
        }

        /// <summary>
        /// Puts the texts of the current language on a window or control and on its named
        /// children: title, headers, contents, texts and tooltips.
        /// </summary>
        public static void InitWindow(ContentControl control)
        {
            string classType = control.GetType().Namespace + "$" + control.GetType().Name;
            XElement controls = Dictionary(classType)?.Element("Controls");
            if (controls == null)
                return;
            if (control is Window w && controls.Element("WindowTitle") != null)
                w.Title = controls.Element("WindowTitle").Value;
            foreach (FrameworkElement it in Children(control))
            {
                XElement entry = it.Name == "" ? null : controls.Element(it.Name);
                if (entry == null)
                    continue;
                string header = entry.Element("Header")?.Value, content = entry.Element("Content")?.Value, text = entry.Element("Text")?.Value, tip = entry.Element("ToolTip")?.Value;
                if (header != null && it is HeaderedItemsControl hi)
                    hi.Header = header;
                if (header != null && it is HeaderedContentControl hc)
                    hc.Header = header;
                if (content != null && it is ContentControl cc)
                    cc.Content = content;
                if (text != null && it is TextBlock tb)
                    tb.Text = text;
                if (tip != null)
                    it.ToolTip = tip;
            }
        }

        static IEnumerable<FrameworkElement> Children(DependencyObject parent)
        {
            foreach (object o in LogicalTreeHelper.GetChildren(parent))
                if (o is DependencyObject d)
                {
                    if (d is FrameworkElement f)
                        yield return f;
                    foreach (FrameworkElement c in Children(d))
                        yield return c;
                }
        }
    }
}
