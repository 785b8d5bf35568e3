/*
 * Dialog that shows a version-information file in an embedded browser and appends the software
 * name to its title text. Accept sets DialogResult to true, which closes a window opened with
 * ShowDialog; Close sets it to false and closes the window.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace HistraStarter
{
    /// <summary>
    /// Logica di interazione per WindowInfoVersion.xaml
    /// </summary>
    public partial class WindowInfoVersion : Window
    {

        public WindowInfoVersion(string InfoVersionFile, string software)
        {
            InitializeComponent();
            Init(InfoVersionFile, software);

        }

        private void ButtonChiudi_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void ButtonAccetta_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void Init(string InfoVersionFile, string software)
        {
            Title.Text += ' ' + software;
            // The Uri is built before the existence check, so a relative path throws here instead
            // of reaching the error message.
            var file = new Uri(InfoVersionFile);
            if (System.IO.File.Exists(InfoVersionFile))
                WebBrowser1.Navigate(file);
            else
                EventLoggerAndDebug.MessageBoxWindow.Show("Unable to find file in " + InfoVersionFile, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }

    }

}
