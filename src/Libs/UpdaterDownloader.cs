/*
 * Downloads one file from a URL into the working directory, naming it after the URL's last path
 * segment, and shows progress on the main window's launcher update button. Start begins the
 * download; ProgressChanged and Completed are attached first and share LastProgressTime to
 * throttle button text. A clean finish hands control to StartExitDelay, while a failure re-enables
 * the button.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Windows;

namespace SolsaVik.Libs
{
    class UpdaterDownloader
    {
        private WebClient client;
        private string FileUrl;
        /// <summary>
        /// Time of the last button text change, used to allow at most one progress redraw per 100
        /// ms.
        /// </summary>
        public DateTime LastProgressTime { get; private set; }

        public UpdaterDownloader(string _fileUrl)
        {
            FileUrl = _fileUrl;
        }
        public void Start()
        {
            DownloadFile(FileUrl, UrlToFileName(FileUrl));
        }
        /// <summary>
        /// Keeps everything after the last '/', e.g. "a/b/update.zip" gives "update.zip"; with no
        /// '/' the whole string is kept.
        /// </summary>
        private string UrlToFileName(string _url) => _url.Substring(_url.LastIndexOf('/') + 1);
        private void DownloadFile(string urlAddress, string destination)
        {
            // Set before starting, so the first progress text appears only after 100 ms.
            LastProgressTime = DateTime.Now;
            using (client = new WebClient())
            {
                // Asynchr
                client.DownloadFileCompleted += new AsyncCompletedEventHandler(Completed);
                client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(ProgressChanged);

                Uri URI = new Uri(urlAddress);

                // Disabled here; only the error branch of Completed enables it again.
                Statics.mainWindow._LauncherUpdate.BtnLUpdate.Content = "UPDATING";
                Statics.mainWindow._LauncherUpdate.BtnLUpdate.IsEnabled = false;
                try
                {
                    // Returns at once; transfer errors arrive later in Completed's e.Error, while
                    // errors when starting are shown in a message box.
                    client.DownloadFileAsync(URI, destination);
                }
                catch (Exception ex) { MessageBox.Show(ex.Message); }
            }
        }
        // Contains progress changed data
        private void ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // E.g. events at 10, 60 and 120 ms after the last update change the text only at 120
            // ms.
            if ((DateTime.Now - LastProgressTime).TotalMilliseconds >= 100)
            {
                LastProgressTime = DateTime.Now;
                Statics.mainWindow._LauncherUpdate.BtnLUpdate.Content = $"UPDATING {e.ProgressPercentage}%";
            }
        }
        // Raised when the file was finish downloading
        private void Completed(object sender, AsyncCompletedEventArgs e)
        {
            // On cancellation the button keeps its disabled state.
            if (e.Cancelled)
            {
                Statics.mainWindow._LauncherUpdate.BtnLUpdate.Content = "CANCELLED";
            }
            else if (e.Error != null)
            {
                Logger.Log(String.Format("Error: {0}", e.Error));
                Statics.mainWindow._LauncherUpdate.BtnLUpdate.Content = "FAILED";
                Statics.mainWindow._LauncherUpdate.BtnLUpdate.IsEnabled = true;
            }
            else
            {
                Statics.mainWindow._LauncherUpdate.StartExitDelay();
            }
        }
    }
}
