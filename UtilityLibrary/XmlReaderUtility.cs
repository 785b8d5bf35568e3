using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace UtilityLibrary
{
    /// <summary>
    /// The list of the model files opened last, kept in an XML file:
    /// &lt;LastFiles&gt;&lt;File&gt;path&lt;/File&gt;...&lt;/LastFiles&gt;, the newest last (the
    /// menus and the open dialog read it from its end).
    /// </summary>
    public class XmlReaderUtility
    {
        public const int MaxLastFiles = 10;

        /// <summary>The user's list file.</summary>
        public static string LastFilesRecentlyOpenFilename = "";

        private readonly string _fileName;

        public XmlReaderUtility(string fileName)
        {
            _fileName = fileName;
        }

        public List<string> readAllLastFiles()
        {
            if (!File.Exists(_fileName))
                return new List<string>();
            return XDocument.Load(_fileName).Root.Elements("File").Select(e => e.Value).ToList();
        }

        /// <summary>Puts fileName at the end of the list (once) and keeps the newest MaxLastFiles.</summary>
        public void AddNewNodeInLastFiles(string fileName)
        {
            RemoveNodeInLastFiles(fileName);
            List<string> files = readAllLastFiles();
            files.Add(fileName);
            Save(files.Skip(files.Count - MaxLastFiles));
        }

        /// <summary>Drops fileName from the list.</summary>
        public void RemoveNodeInLastFiles(string fileName)
        {
            Save(readAllLastFiles().Where(f => !string.Equals(f, fileName, System.StringComparison.OrdinalIgnoreCase)));
        }

        private void Save(IEnumerable<string> files)
        {
            new XDocument(new XElement("LastFiles", files.Select(f => new XElement("File", f)))).Save(_fileName);
        }
    }
}
