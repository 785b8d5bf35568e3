/*
 * Holds localized strings read from XML whose root element is strings. Each string element with a
 * key attribute becomes a StringItem holding one text per language child element, and every other
 * element becomes a nested LocalizedStrings group named after it. Translate and the indexer take
 * dotted keys that walk these groups and fall back to the parent instance when a key is missing.
 * Text is picked for the current culture at the moment of each lookup. TryGetMember exposes the
 * same tree one level at a time for dynamic access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Threading;
using System.Dynamic;
using System.Runtime.CompilerServices;

namespace TeltaZo
{
    public class LocalizedStrings : DynamicObject
    {
        // Language keys of StringItem: the two-letter codes its ToString looks up.
        public const string LANG_FR = "fr";
        public const string LANG_EN = "en";

        public class StringItem
        {
            public Dictionary<string, string> vLocalizedString;

            public StringItem()
            {
                this.vLocalizedString = new Dictionary<string, string>();
            }

            public StringItem(Dictionary<string, string> vLocalizedString)
            {
                this.vLocalizedString = vLocalizedString;
            }

            /// <summary>
            /// The text in the current language (ToString), read at each conversion.
            /// </summary>
            public static implicit operator string(StringItem item)
            {
                return item?.ToString();
            }

            /// <summary>
            /// Prefers the current two-letter language, then en, then the first stored entry. For
            /// example, with entries fr and en and a de culture, it returns the en text. An empty
            /// dictionary gives null.
            /// </summary>
            public override string ToString()
            {
                string r = null;
                if (vLocalizedString.Count == 0) return r;

                if (vLocalizedString.ContainsKey(CultureUti.current.TwoLetterISOLanguageName))
                    r = vLocalizedString[CultureUti.current.TwoLetterISOLanguageName];
                else if(vLocalizedString.ContainsKey("en"))
                
                    r = vLocalizedString["en"];
                else
                    r = vLocalizedString.First().Value;

                // A value starting with @: names a file whose whole text is returned instead. The
                // file is read again on every call, and a relative name resolves against the
                // current directory.
                if (r.StartsWith("@:"))
                {
                    r = File.ReadAllText(r.Substring(2));
                }
               

                return r;
            }
        }

        internal LocalizedStrings parentStrings;
        internal string path = string.Empty;
        internal Dictionary<string, StringItem> vStrings = new Dictionary<string, StringItem>();
        internal Dictionary<string, LocalizedStrings> vsubLocalizedStrings = new Dictionary<string, LocalizedStrings>();

        public LocalizedStrings()
        {
        }

        /// <summary>
        /// Any read failure is swallowed and leaves an empty instance, whereas the stream
        /// constructor lets errors through.
        /// </summary>
        public LocalizedStrings(string filename)
        {
            try
            {
                Read(filename);
            }
            catch { }
        }

        public LocalizedStrings(Stream stream)
        {
            Read(stream);
        }

        public LocalizedStrings parent { get => parentStrings; set => parentStrings = value; }

        /// <summary>
        /// Unlike Read, this also clears nested groups, so a reload keeps no groups from the
        /// previous file; read errors are swallowed.
        /// </summary>
        public void Load(string filename)
        {
            lock (vStrings)
            {
                vStrings.Clear();
                vsubLocalizedStrings.Clear();

                try
                {
                    Read(filename);
                }
                catch { };
            }
        }

        public string Translate(string key)
        {
            var keys = key.Split('.');
            if (keys == null || keys.Length == 0) return null;

            return Find(keys);
        }

        /// <summary>
        /// Example: keys menu, file, open walk into group menu, then file, and look up open there.
        /// A missing group or key stops the walk, and the same full key list is then tried on
        /// parent; with no parent, the result is null.
        /// </summary>
        string Find(string[] keys)
        {
            LocalizedStrings l = this;
            for (int i = 0; i < keys.Length; i++)
            {
                string key = keys[i];
                if (i == keys.Length - 1)
                {
                    if (l.vStrings.ContainsKey(key))
                        return l.vStrings[key].ToString();
                    else
                        break;
                }
                else
                {
                    if (l.vsubLocalizedStrings.ContainsKey(key))
                        l = l.vsubLocalizedStrings[key];
                    else
                        break;
                }
            }

            return parent?.Find(keys);
        }

        /// <summary>
        /// Always returns true, so a missing member yields null instead of a binder error. Strings
        /// come back already resolved for the current language, and groups come back as
        /// LocalizedStrings so member access can be chained. The parent is not consulted.
        /// </summary>
        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            var e = binder.Name;
            if (vStrings.ContainsKey(e))
            {
                result = vStrings[e].ToString();
                return true;
            }
            else if (vsubLocalizedStrings.ContainsKey(e))
            {
                result = vsubLocalizedStrings[e];
                return true;
            }
            else
            {
                result = null;
                return true;
            }
        }

        public string this[string key]
        {
            get
            {
                return Translate(key);
            }
        }

        public int count
        {
            get
            {
                int r = vStrings.Count;
                foreach (var k in vsubLocalizedStrings.Values)
                    r += k.count;

                return r;
            }
        }

        public void ReadXml(string xml)
        {
            vStrings.Clear();

            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.LoadXml(xml);

            ReadNode(document.SelectSingleNode("strings"), this);
        }

        /// <summary>
        /// Clears only this level's strings; nested groups stay and ReadNode merges new content
        /// into them. A failed load is retried once after one second, and a second failure
        /// propagates.
        /// </summary>
        public void Read(string filename)
        {
            vStrings.Clear();

            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            try
            {
                document.Load(filename);
            }
            catch
            {
                Thread.Sleep(1000);
                document.Load(filename);
            }

            ReadNode(document.SelectSingleNode("strings"), this);
        }

        public void Read(Stream stream)
        {
            vStrings.Clear();

            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.Load(stream);

            ReadNode(document.SelectSingleNode("strings"), this);
        }

        void ReadNode(XmlNode node, LocalizedStrings strings)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.Name == "string")
                {
                    AddBuilder(child, strings);
                }
                else
                {
                    LocalizedStrings l;
                    if (strings.vsubLocalizedStrings.ContainsKey(child.Name))
                    {
                        l = strings.vsubLocalizedStrings[child.Name];
                    }
                    else
                    {
                        l = new LocalizedStrings();
                        // The path is the dotted chain of element names from the root, such as
                        // menu.file.
                        l.path = StringUti.IsNull(strings.path) ? child.Name : strings.path + "." + child.Name;
                        strings.vsubLocalizedStrings[child.Name] = l;
                    }

                    ReadNode(child, l);
                }
            }
        }

        void AddBuilder(XmlNode node, LocalizedStrings strings)
        {
            var attr = node.Attributes["key"];
            if (attr == null) return;

            string key = attr.Value;

            StringItem item;
            // A key seen again merges its languages into the existing item, with later values
            // replacing earlier ones per language.
            if (strings.vStrings.ContainsKey(key))
            {
                item = strings.vStrings[key];
            }
            else
            {
                item = new StringItem();
                strings.vStrings[key] = item;
            }

            foreach (XmlNode lang in node.ChildNodes)
            {
                // Text and other non-element children have null Attributes, hence the
                // null-conditional access.
                var langattr = lang.Attributes?["value"];

                if (langattr != null)
                {
                    // The literal \r\n is replaced before \n so the pair becomes one CRLF rather
                    // than a backslash-r left in front of a line feed.
                    item.vLocalizedString[lang.Name] = langattr.Value.Replace("\\r\\n", "\r\n").Replace("\\n", "\n")
                        .Replace("\\t", "\t").Replace("&nbsp;", " ");
                }
                else if (!StringUti.IsNull(lang.InnerText))
                {
                    item.vLocalizedString[lang.Name] = lang.InnerText;
                }
            }
        }
    }
}
