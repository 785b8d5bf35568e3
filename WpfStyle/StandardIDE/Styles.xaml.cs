using System.Windows;

namespace WpfStyle.StandardIDE
{
    /// <summary>
    /// The shared styles of the program's windows, to merge into the application's resources.
    /// </summary>
    public partial class Styles : ResourceDictionary
    {
        public Styles()
        {
            InitializeComponent();
        }
    }
}
