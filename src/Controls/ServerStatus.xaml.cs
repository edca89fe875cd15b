/*
 * Shows server availability when the control loads. It first fades to an orange "checking" state,
 * then fetches status JSON through ApiHandler. SetOnline then fades to a green online state or a
 * red offline state. A null, empty or whitespace response counts as offline.
 */
using SolsaVik.Libs;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace SolsaVik.Controls
{
    /// <summary>
    /// Interaction logic for ServerStatus.xaml
    /// </summary>
    public partial class ServerStatus : UserControl
    {
        public ServerStatus()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            GetServerStatus();
        }

        private async void GetServerStatus()
        {
            AnimHandler.FadeOut(this, 500);
            // The 550 ms wait is just longer than the 500 ms fade-out, so the icon and text change
            // while the control is faded.
            await Task.Delay(550);
            Helpers.SetImageSource(_StatusIcon, "/PL Launcher;component/Assets/elipse_orange.png", UriKind.Relative);
            _StatusText.Text = "Checking status..";
            _StatusText.Foreground = Helpers.GetColorFromHex("#FFFF9600");
            AnimHandler.FadeIn(this, 700);
            // Keeps the checking state visible for a second before the request starts.
            await Task.Delay(1000);

            string JSON = await ApiHandler.GETServerStatusJSONAsync();
            if (JSON != null)
            {
                // A null response is sent to the outer else branch, and an empty or whitespace
                // response is sent to the inner one, so all three report offline.
                if (!string.IsNullOrEmpty(JSON) && !string.IsNullOrWhiteSpace(JSON))
                {
                    Libs.Newton.ServerStatus response = Libs.Newton.ServerStatus.FromJson(JSON);
                    // The parsed Online value is converted to a bool to pick the online or offline
                    // state.
                    SetOnline(Convert.ToBoolean(response.Online));
                }
                else
                    SetOnline(false);
            }
            else
                SetOnline(false);
        }

        /// <summary>
        /// Both branches repeat the same sequence: fade out for 500 ms, wait 550 ms, swap the
        /// content, then fade in for 700 ms. Only the icon, the text and the colour differ.
        /// </summary>
        private async void SetOnline(bool online)
        {
            if (online)
            {
                AnimHandler.FadeOut(this, 500);
                await Task.Delay(550);
                Helpers.SetImageSource(_StatusIcon, "/PL Launcher;component/Assets/arrow_up_green.png", UriKind.Relative);
                _StatusText.Text = "Server is Online";
                _StatusText.Foreground = Helpers.GetColorFromHex("#FF51FF00");
                AnimHandler.FadeIn(this, 700);
            }
            else
            {
                AnimHandler.FadeOut(this, 500);
                await Task.Delay(550);
                Helpers.SetImageSource(_StatusIcon, "/PL Launcher;component/Assets/arrow_down_red.png", UriKind.Relative);
                _StatusText.Text = "Server is Offline";
                _StatusText.Foreground = Helpers.GetColorFromHex("#FFbf0000");
                AnimHandler.FadeIn(this, 700);
            }
        }
    }
}
