using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using EventLoggerAndDebug;
using UtilityLibrary.Tipi;

namespace UtilityLibrary
{
    /// <summary>Name and version of the program, the solver in use and program starts.</summary>
    public static class Software
    {
        public static string NameHiStrA = "HiStrA";
        /// <summary>Name of the running edition (set by Ordering.GetVersion).</summary>
        public static string NameHiStrA_Small = "HiStrA";
        /// <summary>The solver the analyses run with.</summary>
        public static SolverEnum Solver = SolverEnum.Histra;
        /// <summary>Page whose title is "TEST INFO" when the vendor's site can be reached.</summary>
        public static string TestPageUrl = "http://www.vendor.example/test.html";

        /// <summary>Version of the program ("2021.1.30"): the version of the started assembly.</summary>
        public static string ReadInstalledVersion()
        {
            Version v = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version;
            return v.Major + "." + v.Minor + "." + v.Build;
        }

        /// <summary>{ "name version", version }.</summary>
        public static string[] ReadInstalledNameAndVersion()
        {
            string version = ReadInstalledVersion();
            return new[] { NameHiStrA + " " + version, version };
        }

        /// <summary>True when version (of a model file, say) is older than reference; an empty or unreadable version counts as older.</summary>
        public static bool CompareVersion(string reference, string version)
        {
            Version r, v;
            if (!System.Version.TryParse(reference, out r))
                throw new ArgumentException("Not a version: " + reference, "reference");
            return !System.Version.TryParse(version ?? "", out v) || v < r;
        }

        public static bool IsHistraSolver()
        {
            return Solver == SolverEnum.Histra || Solver == SolverEnum.HiStrALinear || Solver == SolverEnum.HiStrANonLinear;
        }

        /// <summary>Image file (WpfStyle Images) of the licensed edition.</summary>
        public static string GetImage()
        {
            return Ordering.RailB || Ordering.RoadB ? "HISTRA_BRIDGES-orizz-neg-colore.png" : "splash-histra-bridges.png";
        }

        /// <summary>Starts fileName in workingDirectory with args; with waitForExit waits for it to end. Errors are logged.</summary>
        public static void StartProgram(string fileName, string workingDirectory, bool waitForExit, string args)
        {
            try
            {
                using (var p = new Process())
                {
                    p.StartInfo.FileName = fileName;
                    p.StartInfo.WorkingDirectory = workingDirectory;
                    p.StartInfo.Arguments = args;
                    p.StartInfo.UseShellExecute = false;
                    p.Start();
                    if (waitForExit)
                        p.WaitForExit();
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "Error in Software>StartProgram: " + fileName + " " + args + " in " + workingDirectory, DebugLevel.Error);
            }
        }

        /// <summary>True when the test page answers with its title; otherwise warning tells why.</summary>
        public static bool CheckForInternetConnection(ref string warning)
        {
            try
            {
                var request = WebRequest.Create(TestPageUrl);
                request.Timeout = 2000;
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    if (reader.ReadToEnd().Contains("<title>TEST INFO</title>"))
                        return true;
                    warning = "Unexpected answer from " + TestPageUrl;
                }
            }
            catch (Exception ex)
            {
                warning = ex.Message;
            }
            return false;
        }
    }
}
