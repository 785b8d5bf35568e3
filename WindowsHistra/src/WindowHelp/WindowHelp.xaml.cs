/*
 * Shows one help item inside a window sized to 70% of the primary screen, such as 1344 × 756
 * pixels on a 1920 × 1080 display. On load, the chosen enum value selects a PDF in the Help folder
 * under the application base directory, or a website address. The embedded browser then navigates
 * to it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ResourcesManager;
using EventLoggerAndDebug;
using UtilityLibrary.Tipi;

namespace WindowsHistra.WindowHelp
{
    public partial class WindowHelp : Window
    {
        HelpContentEnum _HelpContent;
        public WindowHelp(HelpContentEnum HelpContent)
        {
            InitializeComponent();
            this.Icon = ImageHelper.Icon;
            this.Title = UtilityLibrary.Software.NameHiStrA + " - " + HelpContent.ToString();
            this._HelpContent = HelpContent;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.Width = Convert.ToDouble(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width * 0.7);
            this.Height = Convert.ToDouble(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height * 0.7);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        { 
            string uri = "file:///" + AppDomain.CurrentDomain.BaseDirectory + "Help";
            // A value not listed here leaves the address pointing at the Help folder itself.
            switch (this._HelpContent) 
            {
                case HelpContentEnum.productInfo:
                    uri = uri + @"\ProductInfo.pdf";
                    break;
                case HelpContentEnum.userManual:
                    uri = uri + @"\UserManual.pdf";
                    break;
                case HelpContentEnum.theoryManual:
                    uri = uri + @"\TheoryManual.pdf";                    
                    break;
                case HelpContentEnum.webSite:
                    uri = "http://www.product-site.example";
                    break;
            }
            WebBrowser1.Navigate(uri);
        }
    }
}
