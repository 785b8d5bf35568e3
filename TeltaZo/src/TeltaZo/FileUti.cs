/*
 * Static file-system helpers for Windows: recursive file enumeration and folder copying, MD5
 * checksums, size and text reads with fallbacks, MIME lookup, directory creation, BOM-based
 * encoding detection and recycle-bin deletion. GetMimeType memoizes answers from the
 * HKEY_CLASSES_ROOT registry in a shared dictionary, and DeleteToTrash calls the shell through
 * P/Invoke. CopyFolder recurses into itself and uses GetOriginalName to refuse a copy whose source
 * and destination resolve to the same folder, including through a junction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;

namespace TeltaZo
{
    public static class FileUti
    {
        // Shell Code
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Pack = 1)]
        private struct ShFileOpStruct
        {
            /// <summary>
            /// Fields mirror the shell's file-operation structure in declaration order, so
            /// reordering them breaks the P/Invoke call.
            /// </summary>
            public IntPtr hwnd;
            [MarshalAs(UnmanagedType.U4)] public int wFunc;
            public string pFrom;
            public string pTo;
            public short fFlags;

            [MarshalAs(UnmanagedType.Bool)]
            public bool fAnyOperationsAborted;

            public IntPtr hNameMappings;
            public string lpszProgressTitle;

        }

        [DllImport("shell32.dll", EntryPoint = "SHFileOperation", CharSet = CharSet.Auto)]

        private static extern int SHFileOperation(ref ShFileOpStruct fileOp);

        /// <summary>
        /// Cache shared by all GetMimeType calls, keyed by lowercase extension with its dot;
        /// fallback answers are stored too, so the registry is read at most once per extension.
        /// </summary>
        private static Dictionary<string, string> mimeTypes = new Dictionary<string, string>();

        // 
        // FileEnum returns an IEnumerable<string> that contains
        // the full path for file names that match a particular search pattern.
        //
        // The search will be performed in all specified folders
        // and all subfolders.
        //
        public static IEnumerable<string> FileEnum(string StartDir, string Pattern)
        {
            // Enumeration is lazy and depth-first: files in StartDir come first, then each
            // subfolder's results in full, so an error in a deep folder surfaces only when
            // iteration reaches it.
            foreach (string file in Directory.GetFiles(StartDir, Pattern))
                yield return file;

            foreach (string dir in Directory.GetDirectories(StartDir))
                foreach (string file in FileEnum(dir, Pattern))
                    yield return file;
        }

        //
        // MD5 calculates the MD5 checksum of a file, file content is
        // opened in shared read mode form which means that also the file
        // being read, while calculating checksum, can be modified.
        //
        public static string MD5(string filename)
        {
            // ReadWrite sharing lets the hash be computed while another process holds the file
            // open for writing.
            using (FileStream stream = File.Open(
                filename,
                FileMode.Open,
                FileAccess.Read,
                FileShare.ReadWrite))
            {
                MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
                // BitConverter gives uppercase pairs joined by dashes, such as AB-CD, so removing
                // the dashes yields a 32-character hex string.
                return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", string.Empty);
            }
        }

        public static int Hash(string filename)
        {
            return MD5(filename).GetHashCode32();
        }

        public static long Size(string filename)
        {
            // -1 distinguishes a missing file from an empty one, which returns 0.
            if (!File.Exists(filename))
                return -1;
            return new FileInfo(filename).Length;
        }

        public static int CopyFolder(
            string sourceFolder,
            string destFolder,
            bool overwrite = true,
            bool recursive = true,
            string searchPattern = null,
            Func<string, string, bool> filter = null,
            bool setDate = true,
            Func<string, bool> filterFolders = null)
        {
            // Returns the number of files copied across the whole tree; a missing source gives 0.
            if (!Directory.Exists(sourceFolder))
                return 0;

            // filterFolders sees every folder, including the root, and false skips that folder
            // with all its contents.
            if (filterFolders != null && filterFolders(sourceFolder) == false)
                return 0;

            // Comparing resolved paths stops a folder, or a junction pointing to it, from being
            // copied onto itself.
            if (GetOriginalName(sourceFolder).Equals(
                GetOriginalName(destFolder), StringComparison.CurrentCultureIgnoreCase))
                return 0;


            // The destination folder is created only when the first file passes the filter, so
            // folders that hold no files, or whose files are all filtered out, are not created
            // here.
            bool destChecked = false;
            int foundLines = 0;

            foreach (string source in Directory.GetFiles(sourceFolder, searchPattern ?? "*", SearchOption.TopDirectoryOnly))
            {
                string name = Path.GetFileName(source);

                string dest = Path.Combine(destFolder, name);

                // filter receives the source path and its planned destination path; false skips
                // that file.
                if (filter != null && filter(source, dest) == false)
                    continue;

                if (destChecked == false)
                {
                    destChecked = true;
                    if (!Directory.Exists(destFolder))
                    {
                        Directory.CreateDirectory(destFolder);
                    }
                }
                // With overwrite false, an existing destination file makes File.Copy throw.
                File.Copy(source, dest, overwrite);
                if (setDate)
                    File.SetLastWriteTimeUtc(dest, File.GetLastWriteTimeUtc(source));
                foundLines++;
            }
            if (recursive)
            {
                // searchPattern limits files only; every subfolder is visited, subject to
                // filterFolders in the recursive call.
                foreach (string source in Directory.GetDirectories(sourceFolder))
                {
                    string name = Path.GetFileName(source);

                    string dest = Path.Combine(destFolder, name);
                    foundLines += CopyFolder(source, dest, overwrite, recursive, searchPattern, filter, setDate, filterFolders);

                }
            }
            return foundLines;
        }

        public static string ReadFilename(string filename, string alternative)
        {
            if (File.Exists(filename))
                return File.ReadAllText(filename);
            else
                return alternative;
        }

        //
        // GetMimeType restituisce la mime type di un certo file e' infallibile, se
        // non e' in grado di capire di che tipo e' il file restituisce application/octet-stream
        //
        public static string GetMimeType(string fileName)
        {
            // Path.GetExtension keeps the dot, as in .txt, which matches the extension keys under
            // HKEY_CLASSES_ROOT.
            string key = Path.GetExtension(fileName).ToLower();

            if (mimeTypes.ContainsKey(key))
                return mimeTypes[key];
            string mimeType = "application/octet-stream";

            RegistryKey regKey = Registry.ClassesRoot.OpenSubKey(key);
            if (regKey != null)
                if (regKey.GetValue("Content Type") != null)
                    mimeType = regKey.GetValue("Content Type").ToString();

            // Memorizza la risposta per usarla la prossima volta
            mimeTypes[key] = mimeType;

            return mimeType;
        }

        public static void EnsureFileDirectory(string filename)
        {
            string dir = Path.GetDirectoryName(filename);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
        }

        public static void EnsureDirectory(string directory)
        {
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
        }

        //
        // Cancella il file o cartella mettendola nel cestino
        //
        public static void DeleteToTrash(string filename)
        {
            ShFileOpStruct fileOp = new ShFileOpStruct();
            // The shell expects a list of paths ended by two null characters; the appended one
            // plus the marshaller's terminator supplies them.
            fileOp.pFrom = filename + '\0';
            fileOp.pTo = null;
            fileOp.wFunc = 3;
            fileOp.fFlags = 80;
            int result = SHFileOperation(ref fileOp);
        }

        //
        // GetOriginalName restituisce il nome fisico di un file, di fatto cerca nel caso di symlink
        // di restituire il reale percorso del file fisico
        //
        public static string GetOriginalName(string path)
        {
            // A junction resolves to its target as given by JunctionPoint; any other path is only
            // made absolute.
            if (JunctionPoint.Exists(path))
                return JunctionPoint.GetTarget(path);
            return Path.GetFullPath(path);
        }

        public static Encoding GetEncoding(string filename, Encoding fallbackEncoding = null)
        {
            if (!File.Exists(filename))
                return fallbackEncoding ?? Encoding.Default;

            // Read the BOM
            using (var file = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                if (file.Length >= 3)
                {
                    // Four bytes are read when the file holds at least three; with exactly three,
                    // the last array element stays zero. Shorter or missing files get the
                    // fallback, or Encoding.Default when none is given.
                    var bom = new byte[4];
                    int count = file.Read(bom, 0, 4);

                    return StringUti.DetectEncoding(bom, fallbackEncoding);
                }
            }

            return fallbackEncoding ?? Encoding.Default;
        }
    }
}
