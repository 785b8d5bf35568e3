using System.IO;
using System.Windows;

namespace HistraStarter
{
    /// <summary>Start: finds the installed program and its version notes, shows them, and on OK starts
    /// the program.</summary>
    public partial class App : Application
    {
        private const string ProgramFile = "Histra.exe";
        private const string InfoVersionFile = "InfoVersion.html";

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            string installDir = Utility.ReadHistraDir("");
            string[] versionAndName = Utility.ReadInstalledVersionAndName(Utility.SoftwareName);
            if (installDir.Length == 0)
            {
                EventLoggerAndDebug.MessageBoxWindow.Show(Utility.SoftwareName + " is not installed", Utility._titleWin, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else if (new WindowInfoVersion(Path.Combine(installDir, InfoVersionFile), versionAndName[1] + " " + versionAndName[0]).ShowDialog() == true)
            {
                string error = Utility.StartProgram(ProgramFile, installDir, false);
                if (error.Length > 0)
                    EventLoggerAndDebug.MessageBoxWindow.Show(error, Utility._titleWin, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            Shutdown();
        }
    }
}
