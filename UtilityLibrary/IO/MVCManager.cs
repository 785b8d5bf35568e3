using System;
using System.IO;
using EventLoggerAndDebug;

namespace UtilityLibrary.IO
{
    /// <summary>Files and folders of the models: session folders, results folders, copies.</summary>
    public static class MVCManager
    {
        /// <summary>Folder of the program, with the trailing separator.</summary>
        public static string BaseDir = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>A timestamp for file names, e.g. "20240131_154502_123".</summary>
        public static string GetTimestamp()
        {
            return DateTime.Now.ToString("yyyyMMdd_HHmmss_fff");
        }

        /// <summary>
        /// Creates a new session folder for a model under DefaultValues.pathSessionRoaming:
        /// pathSessionDir is its name (relative to that folder), wd its absolute path.
        /// </summary>
        public static void InitSessionDir(out string pathSessionDir, out string wd)
        {
            pathSessionDir = "Session_" + GetTimestamp();
            wd = Path.Combine(DefaultValues.pathSessionRoaming, pathSessionDir);
            for (int i = 1; Directory.Exists(wd); i++)
                wd = Path.Combine(DefaultValues.pathSessionRoaming, pathSessionDir + "_" + i);
            pathSessionDir = Path.GetFileName(wd);
            Directory.CreateDirectory(wd);
        }

        /// <summary>The results folder of a model file: "model.hsr" has "model_Results" beside it.</summary>
        public static string GetDBresults(string userFilePathAndName)
        {
            string dir = Path.GetDirectoryName(userFilePathAndName) ?? "";
            return Path.Combine(dir, Path.GetFileNameWithoutExtension(userFilePathAndName) + "_Results");
        }

        /// <summary>Deletes the results of the analyses of a model file.</summary>
        public static void DeleteResultAnalysisInUserDirectory(string userFilePathAndName)
        {
            DeleteDirectory(GetDBresults(userFilePathAndName));
        }

        public static void CreateDirectory(string path)
        {
            Directory.CreateDirectory(path);
        }

        /// <summary>Deletes a folder and all it holds; false (and a log entry) when it could not be deleted.</summary>
        public static bool DeleteDirectory(string path)
        {
            try
            {
                if (Directory.Exists(path))
                    Directory.Delete(path, true);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Error in MVCManager>DeleteDirectory: " + path, DebugLevel.Warning);
                return false;
            }
        }

        /// <summary>Copies source to destination; an existing destination is kept unless overwrite. False when source is missing.</summary>
        public static bool CopyFile(string source, string destination, bool overwrite)
        {
            if (!File.Exists(source) || (File.Exists(destination) && !overwrite))
                return false;
            File.Copy(source, destination, overwrite);
            return true;
        }
    }
}
