/*
 * Runs the launcher's main window. On load it registers itself in Statics, asks the API whether
 * the updater or the launcher needs replacing, and shows the LauncherUpdate overlay if so. It also
 * checks for game updates and shows either the Play or the Update button. Update checks and
 * downloads retry by calling themselves again, sharing the retryCount field, which resets on
 * success. Play fetches a key from the API, checks that it forms one command-line argument, starts
 * the game with it and shuts the launcher down, while the news and slider panels fill themselves
 * from JSON when they load.
 */
using SolsaVik.Controls;
using SolsaVik.Libs;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace SolsaVik
{
    public partial class Launcher : Window
    {
        /// <summary>
        /// Counts consecutive failed attempts and is shared by CheckForGameUpdates and
        /// BtnUpdate_Click. Both reset it on success and stop retrying once it exceeds 3, so the
        /// first try plus three retries all have to fail before the error is shown.
        /// </summary>
        private int retryCount = 0;
        public Launcher()
        {
            // The path is relative, so the logs folder is created in the current working directory
            // before anything can log; CreateDirectory does nothing if the folder already exists.
            Directory.CreateDirectory(".\\logs");
            retryCount = 0;
            InitializeComponent();
            _WindowTitle.Text = String.Format("{0} Version {1}", _WindowTitle.Text, Assembly.GetExecutingAssembly().GetName().Version);
        }



        /// <summary>
        /// Neither check is awaited, so the launcher-info check and the game-update check run at
        /// the same time, and the update overlay can appear while the game check is still showing
        /// its status text.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //Assign the MainWindow to handle the the other windows
            Statics.mainWindow = this;

            //Check for Launcher info
            CheckForLauncherInfo();

            //Check for Game Updates
            CheckForGameUpdates();

        }


        private void BtnExit_Click(object sender, RoutedEventArgs e)
        {
            //Close the Application
            Application.Current.Shutdown();
        }

        private void BtnMinimize_Click(object sender, RoutedEventArgs e)
        {
            //Minimize the Application
            WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// OpenLink takes a numeric id; which address each id opens is decided inside Links.
        /// </summary>
        private void BtnWebsite_Click(object sender, RoutedEventArgs e)
        {
            //Open URL
            Links.OpenLink(1);
        }

        private void BtnDiscord_Click(object sender, RoutedEventArgs e)
        {
            //Open URL
            Links.OpenLink(2);
        }

        private void BtnForums_Click(object sender, RoutedEventArgs e)
        {
            //Open URL
            Links.OpenLink(3);
        }

        private void BtnFAQ_Click(object sender, RoutedEventArgs e)
        {
            //Open URL
            Links.OpenLink(4);
        }

        private void BtnVoteUs_Click(object sender, RoutedEventArgs e)
        {
            //Open URL
            Links.OpenLink(5);
        }

        /// <summary>
        /// The Yes/No prompt is shown first and both paths are built either way, but nothing is
        /// deleted unless the answer is Yes.
        /// </summary>
        private void BtnDelete_PatchData(object sender, RoutedEventArgs e)
        {
            //Show Messagebox
            var result = MessageBox.Show("Do you want to delete all patch and cache files?", "Delete all game data?", MessageBoxButton.YesNo);

            //Check download paths
            string dirPath = "%USERPROFILE%\\appdata\\LocalLow\\ArchBears";
            string baseDirPath = "%USERPROFILE%\\appdata\\LocalLow\\Unity\\ArchBears_BlackSurvival";
            // Replaces %USERPROFILE% with the current user's profile folder so Directory.Exists
            // and Delete get real paths.
            dirPath = System.Environment.ExpandEnvironmentVariables(dirPath);
            baseDirPath = System.Environment.ExpandEnvironmentVariables(baseDirPath);

            if (result == MessageBoxResult.Yes)
            {

                // Both deletions share one try block, so if the first throws, the second folder is
                // not attempted and the success message is skipped.
                try
                {
                    //Delete The DownloadPath
                    if (Directory.Exists(dirPath))
                    {
                        // Passing true removes all contents as well; without it, Delete throws on
                        // a folder that isn't empty.
                        Directory.Delete(dirPath, true);
                    }

                    //Delete the BaseDownloadPath (Game Cache)
                    if (Directory.Exists(baseDirPath))
                    {
                        Directory.Delete(baseDirPath, true);
                    }
                }
                catch (Exception error)
                {
                    Logger.Log(String.Format("Error: {0}", error));
                    MessageBox.Show("Some game data could not be deleted: " + error.Message, "Files not deleted");
                    return;
                }

                MessageBox.Show("Downloaded Game Data was deleted", "Files deleted");

            }
        }

        /// <summary>
        /// The updater is checked first. If it needs replacing, the launcher check is skipped,
        /// because a launcher update (overlay type 2) runs through the updater executable.
        /// </summary>
        private async void CheckForLauncherInfo()
        {
            //Should we Start the Updater
            if (await ApiHandler.CompareUpdaterVersionAsync())
            {
                _LauncherUpdate.Show(1);
                return;
            }

            //Call API and check if there is a new Launcher
            if (await ApiHandler.CompareLauncherVersionAsync())
            {
                //Show a overlay to download a new Launcher via the Updater
                _LauncherUpdate.Show(2);
            }
        }

        /// <summary>
        /// Public and called from Window_Loaded, BtnRepair_Click and from its own catch block. Play
        /// stays disabled until the check decides which button to show.
        /// </summary>
        public async void CheckForGameUpdates()
        {
            try
            {
                //Disable the PLay button and Start the Downloader
                BtnPlay.IsEnabled = false;
                // Created inside the try, so a failure in the constructor also counts as a retry.
                Downloader downloader = new Downloader(this);

                //Build a UI
                _DownloadStatus.Visibility = Visibility.Visible;
                // Hides the per-file download text and shows only the placeholder line, which
                // carries the status messages below.
                _DownloadStatus.SPDownloadStrings.Visibility = Visibility.Collapsed;
                _DownloadStatus.DownloadPlaceholder.Visibility = Visibility.Visible;
                _DownloadStatus.DownloadPlaceholder.Text = "Connecting to update server..";

                Logger.Log("Start Check for update");
                //Give the UI some time to load anyway
                await Task.Delay(1000);

                //Check for updates
                if (await downloader.IsNewUpdateAvailableAsync())
                {

                    // When an update exists, Play is hidden and Update is shown; the else branch
                    // does the reverse.
                    BtnPlay.IsEnabled = false;
                    BtnPlay.Visibility = Visibility.Hidden;
                    BtnUpdate.IsEnabled = true;
                    BtnUpdate.Visibility = Visibility.Visible;
                    
                    _DownloadStatus.DownloadPlaceholder.Text = "There is an update available, please download.";
                    Logger.Log("Found update");
                }
                else
                {
                    //Show the play button
                    BtnPlay.IsEnabled = true;
                    BtnPlay.Visibility = Visibility.Visible;
                    //Wir sind up to date
                    BtnUpdate.IsEnabled = false;
                    BtnUpdate.Visibility = Visibility.Hidden;

                    _DownloadStatus.DownloadPlaceholder.Text = "Your game is up to date, you can now start the game.";
                    Logger.Log("Client is already up to date");
                }

                //Clean up leftover UI
                _DownloadStatus.SPDownloadProgress.Visibility = Visibility.Hidden;
                // Clears any progress left from an earlier download, and resetting retryCount
                // gives later failures a fresh set of retries.
                _DownloadStatus.progressBar.Value = 0;
                retryCount = 0;

            }
            catch (Exception error)
            {
                // Trace: failures 1 to 3 retry straight away with no delay, and the fourth makes
                // retryCount 4, which is above 3, so the error is shown and Play stays disabled.
                retryCount++;
                Logger.Log(String.Format("Error: {0}", error));
                if(retryCount > 3)
                {
                    Logger.Log("Failed updating too many times, exiting!");
                    MessageBox.Show("Failed to connect to update server");
                    _DownloadStatus.DownloadPlaceholder.Text = "Error connecting to update server";
                    _DownloadStatus.SPDownloadProgress.Visibility = Visibility.Hidden;
                }
                else
                {
                    Logger.Log(String.Format("Retrying update count: {0}...", retryCount));
                    // The recursive call is not awaited; its own try/catch handles its failures
                    // and updates retryCount.
                    CheckForGameUpdates();
                }
            }

        }

        /// <summary>
        /// Each attempt builds a new Downloader and waits for its download list. DownloadUpdates is
        /// then called without await, and only exceptions that reach this method trigger the same
        /// retry budget used by CheckForGameUpdates.
        /// </summary>
        private async void BtnUpdate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Downloader downloader = new Downloader(this);
                await downloader.CreateDownloadList();
                retryCount = 0;
                downloader.DownloadUpdates();
            }
            catch (Exception error)
            {
                retryCount++;
                Logger.Log(String.Format("Error: {0}", error));
                if (retryCount > 3)
                {
                    Logger.Log("Failed updating too many times, exiting!");
                    MessageBox.Show("Failed to connect to update server");
                    _DownloadStatus.DownloadPlaceholder.Text = "Error connecting to update server";
                    _DownloadStatus.SPDownloadProgress.Visibility = Visibility.Hidden;
                }
                else
                {
                    Logger.Log(String.Format("Retrying update count: {0}...", retryCount));
                    // Retries with the same sender and event arguments, building a new Downloader
                    // each time.
                    BtnUpdate_Click(sender, e);
                }
            }

        }

        /// <summary>
        /// Disables both buttons and reruns the update check, which re-enables whichever one fits
        /// the result.
        /// </summary>
        private void BtnRepair_Click(object sender, RoutedEventArgs e)
        {
            BtnUpdate.IsEnabled = false;
            BtnPlay.IsEnabled = false;

            CheckForGameUpdates();
        }

        private async void BtnPlay_Click(object sender, RoutedEventArgs e)
        {
            //Open up the Game Client
            HttpClient httpClient = new HttpClient();
            // The request starts before the button is disabled, but it is awaited inside the try,
            // so network errors are caught there.
            Task<string> getStringTask = httpClient.GetStringAsync(Properties.Settings.Default.ApiUrl + "GetMagicKey64");
            string magickey;
            BtnPlay.IsEnabled = false;
            try
            {
                // Trim removes surrounding whitespace such as a trailing newline, which would
                // otherwise fail IsSingleArgument.
                magickey = (await getStringTask).Trim();
            }
            catch (Exception error)
            {
                Logger.Log(String.Format("Error: {0}", error));
                MessageBox.Show("Failed to get an access key from the update server");
                return;
            }
            finally
            {
                // Play is re-enabled whether the fetch succeeds or fails; on success the launcher
                // shuts down soon after anyway.
                BtnPlay.IsEnabled = true;
            }
            // The key is joined into the argument string, so a space or a quote would split it or
            // change how the game parses its arguments; such keys are rejected.
            if (!IsSingleArgument(magickey))
            {
                Logger.Log("Received an access key that is not a single argument");
                MessageBox.Show("Failed to get a valid access key from the update server");
                return;
            }
            Process process = new Process();

            // The relative file name is looked up from the working directory, and UseShellExecute
            // false starts the executable directly.
            process.StartInfo.FileName = "BlackSurvival.exe";
            // A key of "abc" gives the argument "-abc".
            process.StartInfo.Arguments = "-" + magickey;
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.UseShellExecute = false;

            process.Start();

            // The launcher exits right after starting the game and does not wait for it.
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Returns true for an empty string because the loop never runs; "ab c" fails at the space
        /// and a\"b fails at the quote.
        /// </summary>
        private static bool IsSingleArgument(string value)
        {
            foreach (char c in value)
            {
                if (char.IsWhiteSpace(c) || c == '"' || char.IsControl(c))
                {
                    return false;
                }
            }
            return true;
        }

        private async void News_Loaded(object sender, RoutedEventArgs e)
        {
            //Add one article per news item; nothing when the server can't be reached
            string json = await ApiHandler.GETNewsJSONAsync();
            // A null response is treated as no connection; a null result from FromJson also leaves
            // the panel empty.
            List<Newton.ArticlesList> articles = json == null ? null : Newton.ArticlesList.FromJson(json);
            if (articles == null) return;

            foreach (Newton.ArticlesList article in articles)
                _News.SPArticles.Children.Add(new Article(article.Title, article.Url));
        }

        private async void Slider_Loaded(object sender, RoutedEventArgs e)
        {
            //Add one slide per image; nothing when the server can't be reached
            string json = await ApiHandler.GETSlidesJSONAsync();
            // Same pattern as the news panel: no JSON or no parsed list means no slides are added.
            List<Newton.SlidesList> slides = json == null ? null : Newton.SlidesList.FromJson(json);
            if (slides == null) return;

            foreach (Newton.SlidesList slide in slides)
                _Slider.SPSlides.Children.Add(new SlideImage(slide.Url));
        }

        private void _ServerStatus_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void BtnPlay_Click_1(object sender, RoutedEventArgs e)
        {

        }

        private async void _DownloadStatus_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
