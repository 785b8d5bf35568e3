using System.Windows;

namespace WindowsHistra
{
    /// <summary>
    /// The program's start: the WPF application opens MainWindow (StartupUri), whose constructor
    /// runs the splash screen and the licence check.
    /// </summary>
    public partial class App : Application
    {
    }
}
