using System.Windows;
using UtilityLibrary;

namespace WindowsHistra
{
    /// <summary>
    /// The splash shown while the program or the solver starts. It runs on its own STA thread; the
    /// owner reaches it through its Dispatcher with an ElapsedDelegate.
    /// </summary>
    public partial class WindowSplashScreen : Window
    {
        public delegate void ElapsedDelegate();

        public WindowSplashScreen()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called when the start is over: the splash closes, which ends its dialog loop.
        /// </summary>
        public void ElapsedThread()
        {
            this.Close();
        }

        public void ShowVersion()
        {
            textBlockVersion.Text = Software.NameHiStrA + " " + Software.ReadInstalledVersion();
        }
    }
}
