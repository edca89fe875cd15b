/*
 * Finds which game files differ from the server's list and downloads them one at a time, writing
 * progress into the launcher window's download panel. CreateDownloadList has to fill downloadList
 * before DownloadUpdates walks it from index 0. Each download's Completed handler starts the next,
 * so only one WebClient runs at a time, and downloadList, fileIndex and startTime are shared with
 * the progress and completion handlers. Past the last entry, control returns to
 * launcher.CheckForGameUpdates. A failed or cancelled file ends the chain and turns the update
 * button back on.
 */
using SolsaVik.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows;

namespace SolsaVik.Libs
{
    /// <summary>
    /// Checks the game files in the working folder against the server's list and downloads those
    /// that are out of date, one after another, showing it in the window's DownloadStatus.
    /// </summary>
    class Downloader
    {
        private readonly Launcher launcher;
        private readonly string gameFolder = Directory.GetCurrentDirectory();
        /// <summary>
        /// Starts empty, so DownloadUpdates called before CreateDownloadList goes straight to
        /// CheckForGameUpdates.
        /// </summary>
        private List<Newton.GameFilesList> downloadList = new List<Newton.GameFilesList>();
        /// <summary>
        /// Position of the current file in downloadList; ProgressChanged uses it for the overall
        /// percentage and Completed uses it to name a failed file.
        /// </summary>
        private int fileIndex = 0;
        private DateTime startTime;

        public Downloader(Launcher _launcher)
        {
            launcher = _launcher;
        }

        /// <summary>
        /// Fetches and hashes afresh each time without touching downloadList, and throws just as
        /// GetOutdatedFilesAsync does.
        /// </summary>
        public async Task<bool> IsNewUpdateAvailableAsync() => (await GetOutdatedFilesAsync(gameFolder)).Count > 0;

        public async Task CreateDownloadList()
        {
            downloadList = await GetOutdatedFilesAsync(gameFolder);
        }

        /// <summary>
        /// The listed files that are missing under gameFolder, or whose size or MD5 differs from
        /// the list. Throws when the list can't be had, so that the caller retries.
        /// </summary>
        public static async Task<List<Newton.GameFilesList>> GetOutdatedFilesAsync(string gameFolder)
        {
            string json = await ApiHandler.GETGameFilesJSONAsync();
            List<Newton.GameFilesList> files = json == null ? null : Newton.GameFilesList.FromJson(json);
            if (files == null)
                throw new InvalidOperationException("The update server sent no game file list");

            // Task.Run keeps the hashing off the caller's thread, and FindAll keeps the server's
            // order: the test's four entries give three back, in list order.
            return await Task.Run(() => files.FindAll(file => IsOutdated(Path.Combine(gameFolder, file.Name), file)));
        }

        private static bool IsOutdated(string path, Newton.GameFilesList file)
        {
            // Checking size first lets missing or wrong-length files skip hashing; a 6-byte file
            // listed as 5 is outdated at once.
            if (!File.Exists(path) || new FileInfo(path).Length != file.Size)
                return true;

            using (MD5 md5 = MD5.Create())
            using (FileStream stream = File.OpenRead(path))
            {
                // BitConverter gives dash-separated upper-case hex, so dropping the dashes and
                // ignoring case lets a list hash in either case match.
                string hash = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
                return !string.Equals(hash, file.Hash, StringComparison.OrdinalIgnoreCase);
            }
        }

        public void DownloadUpdates()
        {
            launcher.BtnUpdate.IsEnabled = false;
            launcher._DownloadStatus.DownloadPlaceholder.Visibility = Visibility.Collapsed;
            launcher._DownloadStatus.SPDownloadStrings.Visibility = Visibility.Visible;
            launcher._DownloadStatus.SPDownloadProgress.Visibility = Visibility.Visible;
            // Resetting means a retry after a failure starts again from the first entry of the
            // same list.
            fileIndex = 0;
            DownloadNextFile();
        }

        private void DownloadNextFile()
        {
            // Also the path taken when the list is empty, so the division in ProgressChanged never
            // sees a zero count.
            if (fileIndex >= downloadList.Count)
            {
                Logger.Log("All updates downloaded");
                launcher.CheckForGameUpdates();
                return;
            }

            Newton.GameFilesList file = downloadList[fileIndex];
            string destination = Path.Combine(gameFolder, file.Name);
            // Makes subfolders such as "data" for "data/same.txt"; existing folders are left as
            // they are.
            Directory.CreateDirectory(Path.GetDirectoryName(destination));
            launcher._DownloadStatus.FileName.Text = file.Name;
            Logger.Log(String.Format("Downloading {0}", file.Name));

            startTime = DateTime.Now;
            WebClient client = new WebClient();
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(Completed);
            client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(ProgressChanged);
            // WebClient raises its events through the starting thread's synchronization context,
            // which lets the handlers set window controls when started from the UI thread.
            client.DownloadFileAsync(new Uri(file.Url), destination);
        }

        private void ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            DownloadStatus status = launcher._DownloadStatus;
            // The 1 ms floor avoids dividing by zero on an early progress event.
            double seconds = Math.Max((DateTime.Now - startTime).TotalSeconds, 0.001);
            status.FilePercent.Text = e.ProgressPercentage + "%";
            status.FileDownloadedSize.Text = SizeToString(e.BytesReceived);
            status.FileTotalSize.Text = "/ " + SizeToString(e.TotalBytesToReceive);
            status.DownloadSpeed.Text = SizeToString((long)(e.BytesReceived / seconds)) + "/s";

            // Finished files count as 100 each. With 4 files, fileIndex 2 and the current file at
            // 50%, (200 + 50) / 4 gives 62 by integer division.
            int totalPercent = (fileIndex * 100 + e.ProgressPercentage) / downloadList.Count;
            status.TotalPercent.Text = totalPercent + "%";
            status.progressBar.Value = totalPercent;
        }

        private void Completed(object sender, AsyncCompletedEventArgs e)
        {
            ((WebClient)sender).Dispose();
            if (e.Error != null || e.Cancelled)
            {
                Logger.Log(String.Format("Error: {0}", e.Error));
                launcher._DownloadStatus.SPDownloadStrings.Visibility = Visibility.Collapsed;
                launcher._DownloadStatus.DownloadPlaceholder.Visibility = Visibility.Visible;
                // fileIndex was not advanced, so this names the file that failed.
                launcher._DownloadStatus.DownloadPlaceholder.Text = String.Format("Failed to download {0}, please try again.", downloadList[fileIndex].Name);
                launcher.BtnUpdate.IsEnabled = true;
                return;
            }

            fileIndex++;
            DownloadNextFile();
        }

        /// <summary>
        /// 1048576 is 1024 × 1024, so 1572864 bytes shows as "1.50 MB".
        /// </summary>
        private static string SizeToString(long bytes) => String.Format("{0:0.00} MB", bytes / 1048576.0);
    }
}
