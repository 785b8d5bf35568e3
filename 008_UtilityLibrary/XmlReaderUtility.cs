using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace UtilityLibrary
{
    /// <summary>
    /// The list of the model files opened last, kept in an XML file:
    /// &lt;LastFiles&gt;&lt;File&gt;path&lt;/File&gt;...&lt;/LastFiles&gt;, the newest first.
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

        /// <summary>Puts fileName at the top of the list (once) and keeps the newest MaxLastFiles.</summary>
        public void AddNewNodeInLastFiles(string fileName)
        {
            List<string> files = readAllLastFiles();
            files.RemoveAll(f => string.Equals(f, fileName, System.StringComparison.OrdinalIgnoreCase));
            files.Insert(0, fileName);
            new XDocument(new XElement("LastFiles", files.Take(MaxLastFiles).Select(f => new XElement("File", f)))).Save(_fileName);
        }
    }
}
