/*
 * Shows a debug window whose only setup, after loading its XAML layout, is to take the shared
 * application icon from ImageHelper.
 */
using ResourcesManager;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace WindowsHistra.WindowDebug
{
    public partial class DebugInitWindow : Window
    {
        public DebugInitWindow()
        {
            InitializeComponent();
            this.Icon = ImageHelper.Icon;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {

        }
    }
}
