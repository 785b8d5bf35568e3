/*
 * Downloads one file from a URL into a local path while showing progress in a window, and reports
 * the outcome through IsCompleted. The constructor stores the address and target. The Loaded event
 * then starts an asynchronous WebClient download, ProgressChanged updates the labels and bar on
 * each report, and Completed decides success and closes the window. A shared Stopwatch times the
 * transfer for the speed readout: it starts just before the download begins and resets when it
 * ends. Callers show the window modally and read IsCompleted after it closes.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Windows;
using System.Diagnostics;
using ResourcesManager;

namespace WindowsHistra.WindowHelp
{
    public partial class DownloadWindow : Window
    {
        WebClient webClient;
        string _urlAddress;
        string _location;
        /// <summary>
        /// Stays false unless Completed sees no error and finds the file on disk; the caller reads
        /// it after the dialog has closed.
        /// </summary>
        public bool IsCompleted = false;
        Stopwatch sw = new Stopwatch();
        public DownloadWindow(string urlAddress, string location)
        {
            this._urlAddress = urlAddress;
            this._location = location;

            InitializeComponent();
            this.Icon = ImageHelper.Icon;
            this.labelUrl.Content = this._urlAddress;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            DownloadFile(this._urlAddress, this._location);
        }

        void DownloadFile(string urlAddress, string location)
        {
            using (webClient = new WebClient())
            {
                webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(Completed);
                webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(ProgressChanged);
                Uri URL = (urlAddress.StartsWith("https://", StringComparison.OrdinalIgnoreCase) || urlAddress.StartsWith("http://", StringComparison.OrdinalIgnoreCase)) ? new Uri(urlAddress) : new Uri("https://" + urlAddress);
                sw.Start();
                try { webClient.DownloadFileAsync(URL, location); }
                catch (Exception ex) { EventLoggerAndDebug.MessageBoxWindow.Show(ex.Message); }

            }
        }

        void ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // Average speed over the whole download so far: 2,048,000 bytes after 4 seconds gives
            // 2048000 / 1024 / 4 = 500.00 kb/s.
            this.labelSpeed.Content = string.Format("{0} kb/s", (e.BytesReceived / 1024d / sw.Elapsed.TotalSeconds).ToString("0.00"));
            this.ProgressBar1.Value = e.ProgressPercentage;
            this.labelPerc.Content = e.ProgressPercentage.ToString() + "%";
            this.labelDownloaded.Content = string.Format("{0} MB's / {1} MB's", (e.BytesReceived / 1024d / 1024d).ToString("0.00"), (e.TotalBytesToReceive / 1024d / 1024d).ToString("0.00"));
        }

        /// <summary>
        /// The window stays open on cancel. Otherwise success needs no error and an existing
        /// file, so a failed download that leaves a partial file does not count as completed.
        /// </summary>
        void Completed(object sender, AsyncCompletedEventArgs e)
        {
            sw.Reset();
            if (e.Cancelled == true)
            {
                EventLoggerAndDebug.MessageBoxWindow.Show("Download has been canceled.");
            }
            else
            {
                this.IsCompleted = e.Error == null && System.IO.File.Exists(this._location);
                this.Close();
            }
        }
    }
}
