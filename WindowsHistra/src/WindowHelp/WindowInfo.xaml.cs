/*
 * Shows the license details and installed features in a list view, and offers license deactivation
 * when Ordering.Dev is set. The constructor fills an observable collection of parameter/value rows
 * from its arguments and the static Ordering settings, adding a feature row only when that
 * feature's flag is set, and then binds the list to it. Deactivation clears the stored license key
 * and deletes the matching per-user file under the application data folder. It opens the online
 * dashboard if a file was removed, then closes both this window and the main window passed in.
 */
using EventLoggerAndDebug;
using ResourcesManager;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using UtilityLibrary;
using static UtilityLibrary.Ordering;

namespace WindowsHistra.WindowHelp
{
    /// <summary>
    /// Interaction logic for WindowInfo.xaml
    /// </summary>
    public partial class WindowInfo : Window
    {
        /// <summary>
        /// Main window given by the caller; deactivation closes it with its close prompt turned
        /// off.
        /// </summary>
        private MainWindow mainFrm = null;
        /// <summary>
        /// Rows shown by listView1, filled in full in the constructor before being bound.
        /// </summary>
        private ObservableCollection<ListViewData> _Messages = new ObservableCollection<ListViewData>();


        public WindowInfo(string _userName, string _updateAllow, string _leaseDate, long _idUser, bool _isLicensed, bool _updateAllowed, MainWindow _mainfrm)
        {
            InitializeComponent();

            this.Icon = ImageHelper.Icon;
            this.Title = Software.NameHiStrA_Small + " - Info license";

            string imgKey = Software.GetImage();

            mainFrm = _mainfrm;

            // A BitmapImage's source must be set between BeginInit and EndInit. The pack URI loads
            // the image named by Software.GetImage from the Images folder of the WpfStyle
            // assembly.
            System.Windows.Media.Imaging.BitmapImage bi3 = new System.Windows.Media.Imaging.BitmapImage();
            bi3.BeginInit();
            bi3.UriSource = new System.Uri(@"pack://application:,,,/WpfStyle;component/Images/" + imgKey);
            bi3.EndInit();
            image1.Source = bi3;
            this.Width = 400;

            ListViewData lvd = new ListViewData()
            {
                Parameter = "UserName",
                Value = _userName,
            };
            _Messages.Add(lvd);

            lvd = new ListViewData()
            {
                Parameter = "Id License",
                Value = _idUser.ToString(),
            };
            _Messages.Add(lvd);

            lvd = new ListViewData()
            {
                Parameter = "Update Allow",
                Value = _updateAllow,
            };
            _Messages.Add(lvd);

            lvd = new ListViewData()
            {
                Parameter = "Lease Date",
                Value = _leaseDate,
            };
            _Messages.Add(lvd);

            lvd = new ListViewData()
            {
                Parameter = "Version",
                Value = Ordering.Version.ToString(),
            };
            _Messages.Add(lvd);




            // A header row with an empty value, under which the indented feature rows follow.
            lvd = new ListViewData()
            {
                Parameter = "Features installed:",
                Value = "",
            };
            _Messages.Add(lvd);

            // Each feature row is added only when its flag is true, so the GetEnabled value shown
            // in these rows is always "enabled".
            if (Ordering.AV == true)
            {
                lvd = new ListViewData()
                {
                    Parameter = "  Arches & vaults",
                    Value = GetEnabled(Ordering.AV),
                };
                _Messages.Add(lvd);
            }
            if (Ordering.RST == true)
            {
                lvd = new ListViewData()
                {
                    Parameter = "  Fibers",
                    Value = GetEnabled(Ordering.RST),
                };
                _Messages.Add(lvd);
            }
            // The span prefix is used only for Nb from 1 to 3. For Nb = 2 the rail row reads "
            // 2-span Rail Bridge", while Nb = 0 or 4 gives "  Rail Bridge", with the same
            // two-space indent as the other rows.
            string append = "";
            if (Ordering.Nb > 0 && Ordering.Nb < 4)
            {
                append = Ordering.Nb.ToString() + "-span";
            }
            if (Ordering.RailB == true)
            {
                lvd = new ListViewData()
                {
                    Parameter = " " + append + " Rail Bridge",
                    Value = GetEnabled(Ordering.RailB),
                };
                _Messages.Add(lvd);
            }
            if (Ordering.RoadB == true)
            {
                lvd = new ListViewData()
                {
                    Parameter = " " + append + " Road Bridge",
                    Value = GetEnabled(Ordering.RoadB),
                };
                _Messages.Add(lvd);
            }
            if (Ordering.F == true)
            {
                lvd = new ListViewData()
                {
                    Parameter = "  Frame",
                    Value = GetEnabled(Ordering.F),
                };
                _Messages.Add(lvd);
            }
            if (Ordering.Ad == true)
            {
                lvd = new ListViewData()
                {
                    Parameter = "  Adaptic",
                    Value = GetEnabled(Ordering.Ad),
                };
                _Messages.Add(lvd);
            }
            if (Ordering.D == true)
            {
                lvd = new ListViewData()
                {
                    Parameter = "  Dynamic",
                    Value = GetEnabled(Ordering.D),
                };
                _Messages.Add(lvd);
            }
            if (Ordering.Import == true)
            {
                lvd = new ListViewData()
                {
                    Parameter = "  Import DXF Unlimited",
                    Value = GetEnabled(Ordering.Import),
                };
                _Messages.Add(lvd);
            }
            if (Ordering.Export == true)
            {
                lvd = new ListViewData()
                {
                    Parameter = "  Export DXF",
                    Value = GetEnabled(Ordering.Export),
                };
                _Messages.Add(lvd);
            }
            if (Ordering.SV == true)
            {
                lvd = new ListViewData()
                {
                    Parameter = "  Seismic Vulnerability",
                    Value = GetEnabled(Ordering.SV),
                };
                _Messages.Add(lvd);
            }

            // Bound only after every row is added, so the list shows the finished set at once.
            listView1.ItemsSource = _Messages;
            // The deactivation button and its border are both shown only when Ordering.Dev is
            // true, and collapsed otherwise.
            ButtonDeactiveLic.Visibility = Ordering.Dev == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            BorderButtonDeactiveLic.Visibility = Ordering.Dev == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;          
        }

        //-------------------------------------------------------------------------
        private string GetEnabled(bool val)
        {
            string result;

            if (val == true)
                result = "enabled";
            else
                result = "disabled";

            return result;
        }

        /// <summary>
        /// Row type for the list view, holding a parameter label and its text value.
        /// </summary>
        public class ListViewData
        {
            public string Parameter { get; set; }
            public string Value { get; set; }
        }

        private void ButtonDeactiveLic_Click(object sender, RoutedEventArgs e)
        {
            // Clears Topmost so that this window does not stay above the confirmation box.
            this.Topmost = false;
            MessageBoxResult m = MessageBoxWindow.Show(@"Warning: To proceed with the license deactivation HiStrA will be closed. Continue?", @"HiStrA", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.OK, 0, 0);
            // Anything other than No or Cancel goes on with deactivation.
            if (m == MessageBoxResult.No || m == MessageBoxResult.Cancel) { return; }

            // Clears the stored license key and then calls WriteSettings.
            Ordering.newLicenseKey = "";
            Ordering.WriteSettings();

            bool found = false;
            // Looks in Root\Users under the roaming application data folder.
            string fpath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Root\Users\");

            if (Directory.Exists(fpath))
            {                
                string[] files = Directory.GetFiles(fpath);
                foreach (var file in files)
                {
                    // The file name without its extension is compared case-sensitively with the
                    // lower-cased encoded product id, and every file that matches is deleted.
                    if (System.IO.Path.GetFileNameWithoutExtension(file) == TeltaZo.StringUti.Encrypt64Url(Ordering.productId, "DrareVik").ToLower())
                    {
                        File.Delete(file);
                        found = true;
                    }
                }
            }

            // The dashboard is opened only when a license file was actually deleted.
            // UseShellExecute lets the shell open the address in the default browser.
            if (found)
            {
                MessageBoxWindow.Show(@"The license has been deleted from this PC. To proceed with the deactivation of the license you will be redirected to your online dashboard on the drarevik.it website.", @"HiStrA", MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, 0, 0);
                string url = @"https://www.drarevik.it/my-account/my-licenses/";              

                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo { FileName = url, UseShellExecute = true });
            }

            // This window and the main window close whether or not a file was found.
            // _closeWithoutAsk is set before mainFrm.Close so that it is already in place when the
            // main window starts closing.
            this.Close();
            mainFrm._closeWithoutAsk = true;
            mainFrm.Close();
        }
    }
}
