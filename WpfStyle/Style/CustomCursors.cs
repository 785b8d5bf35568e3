using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Input;

namespace WpfStyle.Style
{
    /// <summary>
    /// The program's own cursors: every .cur/.ani file compiled into this assembly as a resource,
    /// by file name without extension.
    /// </summary>
    public static class CustomCursors
    {
        /// <summary>
        /// File names compare without regard to case, so a lookup by "Wait" finds "wait.cur", and
        /// two files differing only in case share one entry.
        /// </summary>
        public static readonly Dictionary<string, Cursor> Cursors = new Dictionary<string, Cursor>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// May be called again; existing entries are overwritten, not duplicated.
        /// </summary>
        public static void Init()
        {
            Assembly assembly = typeof(CustomCursors).Assembly;
            using (Stream stream = assembly.GetManifestResourceStream(assembly.GetName().Name + ".g.resources"))
            using (ResourceReader reader = new ResourceReader(stream))
            {
                foreach (DictionaryEntry entry in reader)
                {
                    string key = (string)entry.Key;
                    string extension = Path.GetExtension(key).ToLowerInvariant();
                    if (extension == ".cur" || extension == ".ani")
                        Cursors[Path.GetFileNameWithoutExtension(key)] = new Cursor((Stream)entry.Value);
                }
            }
        }
    }
}
