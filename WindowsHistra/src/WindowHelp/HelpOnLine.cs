/*
 * Opens help resources: a website in the default handler, and two PDF manuals that are kept in a
 * local folder and refreshed from the web. LoadPdf makes sure the folder exists and checks for an
 * internet connection. It then downloads the manual when it is missing, or when IsUpdateNeeded
 * finds the server copy newer by comparing the Last-Modified header from a HEAD request with the
 * local write time. Downloads run modally through DownloadWindow, with a retry prompt on failure.
 * Whatever is on disk afterwards is opened, so an older local copy is still shown when offline.
 */
using EventLoggerAndDebug;
using System;
using System.Net;
using System.Threading;
using System.Windows;
using UnityServiceClasses;
using UtilityLibrary;

namespace WindowsHistra.WindowHelp
{
    public class HelpOnLine
    {
        public void LoadWebSite()
        {
            try
            {
                System.Diagnostics.Process.Start("http://www.masonry-site.example/");
            }
            catch (Exception ex)
            { Logger.Log("Unable to load website. " + ex.Message, DebugLevel.Medium); }
        }

        public void LoadUserManual()
        {
            string urlFile = "https://www.manuals-host.example/HISTRA/Manuals/UserManual.pdf";
            string fileName = "UserManual.pdf";
            this.LoadPdf(urlFile, fileName);
        }

        public void LoadUserManualHistraBridge()
        {
            string urlFile = "https://www.manuals-host.example/HISTRA/Manuals/UserManualHistraBridge.pdf";
            string fileName = "UserManualHistraBridge.pdf";
            this.LoadPdf(urlFile, fileName);
        }

        void LoadPdf(string url, string fileName)
        {
            if(!System.IO.Directory.Exists(DefaultValues.pathManualsRoaming))
            {
                System.IO.Directory.CreateDirectory(DefaultValues.pathManualsRoaming);
                Thread.Sleep(500);
            }            

            string pathFile = DefaultValues.pathManualsRoaming + "\\" + fileName;

            string errorMessage = "";
            bool bool_Connection = Software.CheckForInternetConnection(ref errorMessage);

            if (bool_Connection == true)
            {
                // With a connection, an existing file is replaced only when the server copy is
                // newer, while a missing file is always fetched; without a connection no download
                // is tried.
                if (System.IO.File.Exists(pathFile))
                {
                    if (IsUpdateNeeded(url, pathFile))
                    { 
                        Logger.Log("Delete file in HelpOnLine>LoadPdf: " + pathFile, DebugLevel.Low);
                        System.IO.File.Delete(pathFile);
                        DownloadFile(url, pathFile); 
                    }
                }
                else
                { DownloadFile(url, pathFile); }
            }

            // Reached whether or not a download happened, so a file left from an earlier run is
            // opened even when offline or when the update check failed.
            if (System.IO.File.Exists(pathFile))
            {
                try
                { System.Diagnostics.Process.Start(pathFile); }
                catch (Exception ex)
                { Logger.Log("Unable to load file: " + fileName + ". " + ex.Message); }
            }
            else 
            {
                if (bool_Connection == true) { Logger.Log("Unable to download file " + fileName + ": check your internet connection."); }
                else { Logger.Log("Error 100 Unable to load file in " + pathFile); }
            }
        }

        private bool IsUpdateNeeded(string url, string path)
        {
            // Any exception, such as no response from the server, leaves the result false, so the
            // local copy is kept.
            bool bool_Result = false;
            try
            {
                DateTime webFileLastModified = GetDateTimeFromWebResponse(url);
                System.IO.FileInfo fileInfo1 = new System.IO.FileInfo(path);
                DateTime localFileLastModified = fileInfo1.LastWriteTimeUtc;
                int result = webFileLastModified.CompareTo(localFileLastModified);
                // CompareTo is positive only when the server time is later than the local write
                // time, so equal times do not trigger a download.
                if (result > 0) { bool_Result = true; }
            }
            catch (Exception ex) { Logger.Log(ex, "Error 100 in HelOnLine>IsUpdateNeeded()"); }
            return bool_Result;
        }

        private DateTime GetDateTimeFromWebResponse(string url)
        {
            DateTime dload = new DateTime();
            WebRequest req1 = WebRequest.Create(url);
            req1.Method = "HEAD";
            using (WebResponse resp3 = req1.GetResponse())
            {
                // The "GMT" suffix is stripped before parsing; if parsing fails, dload holds the
                // default value (year 1), which never compares as newer than the local file.
                bool success = DateTime.TryParse(resp3.Headers.Get("Last-Modified").Replace("GMT", "").Trim(), out dload);
                if (success == false)
                { Logger.Log("Error 100 in HelOnLine>GetDateTimeFromWebResponse()"); }
            }
            return dload;
        }

        bool DownloadFile(string url, string path)
        {
            // Each pass shows a fresh DownloadWindow; the loop repeats only when the user answers
            // Yes after a failed attempt, and any partial file is deleted first.
            bool bool_RetryDownload = true;
            while (bool_RetryDownload == true) 
            {
                bool_RetryDownload = false;
                DownloadWindow window = new DownloadWindow(url, path);
                try{window.ShowDialog();}
                catch { window.Close(); }
                if (window.IsCompleted == false)
                {                   
                    if (EventLoggerAndDebug.MessageBoxWindow.Show("Unable to download file. Do you want to restart download?", UtilityLibrary.Software.NameHiStrA, MessageBoxButton.YesNo, MessageBoxImage.Error) == MessageBoxResult.Yes)
                    {
                        bool_RetryDownload = true;
                        Logger.Log("Delete file in HelpOnLine>DownloadFile: " + path, DebugLevel.Low);
                        System.IO.File.Delete(path);
                    }
                    else
                    {
                        Logger.Log("Unable to download file " + url + " in " + path, DebugLevel.Medium);
                        System.IO.File.Delete(path);
                        return false;
                    }
                } 
            }
            // Reached after a successful attempt; the result is true when the target file exists.
            return System.IO.File.Exists(path);
        }
    }
}
