/*
 * An overlay that offers to update either the updater or the launcher. Show stores the type (1 or
 * 2), sets the matching text and fades the overlay in. The Update button acts on that stored type:
 * type 1 downloads the updater through UpdaterDownloader, and type 2 checks the launcher address
 * and passes it to the updater executable, then exits. StartExitDelay counts down on one-second
 * timers and then fades the overlay out.
 */
using SolsaVik.Libs;
using SolsaVik.Properties;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace SolsaVik.Overlays
{
    public partial class LauncherUpdate : UserControl
    {
        /// <summary>
        /// Stays 0 until Show is called; with 0 or any other unknown value, the Update button does
        /// nothing.
        /// </summary>
        private int UpdateType = 0;
        /// <summary>
        /// StartExitDelay sets this to 3 before each countdown, so the starting value of 5 is not
        /// used by the countdown.
        /// </summary>
        private int exitDelay = 5;

        public LauncherUpdate()
        {
            InitializeComponent();
        }

     
        private async void BtnLUpdate_Click(object sender, RoutedEventArgs e)
        {
            switch (UpdateType)
            {
                //Updater File Update
                case 1:
                    //Get Download URL
                    string updaterDown = await ApiHandler.GetUpdaterDownloadUrl();
                    // A null address shows a message and leaves the overlay open without
                    // downloading.
                    if (updaterDown == null)
                    {
                        MessageBox.Show("The updater download address is not valid");
                        break;
                    }
                    UpdaterDownloader updaterDownload = new UpdaterDownloader(updaterDown);
                    
                    //Start the updater file download
                    updaterDownload.Start();
                    break;
                //Launcher Update
                case 2:
                    try
                    {
                        string launcherDown = await ApiHandler.GetLauncherDownloadUrl();
                        Uri launcherUri;
                        // The address must be absolute and http or https, and it must not contain
                        // a quote, since a quote would break the quoting used to pass it to the
                        // updater.
                        if (launcherDown == null
                            || launcherDown.IndexOf('"') >= 0
                            || !Uri.TryCreate(launcherDown, UriKind.Absolute, out launcherUri)
                            || (launcherUri.Scheme != Uri.UriSchemeHttp && launcherUri.Scheme != Uri.UriSchemeHttps))
                        {
                            MessageBox.Show("The launcher download address is not valid");
                            break;
                        }
                        // Wrapping the address in quotes keeps it as a single argument for the
                        // updater executable named in settings.
                        Process.Start(Settings.Default.UpdaterExePath, "\"" + launcherDown + "\"");
                        Application.Current.Shutdown();
                    }
                    catch (Exception ex)
                    {
                        // Any failure while fetching the address or starting the updater is shown
                        // as a message, and the launcher keeps running.
                        MessageBox.Show(ex.Message);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// An unknown type leaves the text unchanged, but the overlay still fades in.
        /// </summary>
        public void Show(int update_type)
        {
            UpdateType = update_type;
            //Switch different for update types
            switch (UpdateType)
            {
                //Updater File Update
                case 1:
                    TBUpdateType.Text = "There is a new updater version";
                    break;
                //Launcher Update
                case 2:
                    TBUpdateType.Text = "There is a new launcher version";
                    break;
                default:
                    break;
            }
            AnimHandler.FadeIn(this, 500);
        }
        public void Hide()
        {
            AnimHandler.FadeOut(this, 500);
        }

        public void StartExitDelay()
        {
            exitDelay = 3;
            ExitDelayed();
        }
        /// <summary>
        /// Each call creates a new one-second timer that stops after one tick. Trace from 3: the
        /// ticks at 1 s, 2 s and 3 s lower the count to 2, 1 and 0, and the tick at 4 s hides the
        /// overlay.
        /// </summary>
        private void ExitDelayed()
        {
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(1000);
            timer.Start();
            timer.Tick += (_s, _e) =>
            {
                if (exitDelay > 0)
                {
                    exitDelay--;
                    timer.Stop();
                    ExitDelayed();
                }
                else
                {
                    timer.Stop();
                    Hide();
                }
            };
        }

        private void BtnExitGently_Click(object sender, RoutedEventArgs e)
        {
            // Closes the whole application, not just the overlay.
            Application.Current.Shutdown();
        }
    }
}
