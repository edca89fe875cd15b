/*
 * Logs in with the typed name and password, then swaps between a logged-in panel showing the
 * upper-cased name and a logged-out panel. A successful login stores the account name in
 * Statics.LoginId, and logging out clears it.
 */
using SolsaVik.Libs;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SolsaVik.Controls
{
    /// <summary>
    /// Interaktionslogik für UserTab.xaml
    /// </summary>
    public partial class UserTab : UserControl
    {
        public UserTab() => InitializeComponent();

        private async void BtnLogin_Click(object sender, RoutedEventArgs e)
        {
            Newton.LoginResponse response = await ApiHandler.LoginAsync(_UserBox.USERNAME.Text, _PassBox.PASSWORD.Password);
            // A null response is reported as a connection failure. Otherwise the Authenticated
            // flag decides between logging in and showing the response's Message.
            if (response == null)
            {
                MessageBox.Show("Failed to connect to the login server");
            }
            else if (response.Authenticated)
            {
                // The stored name is the one the returned account gives, not the typed text.
                Statics.LoginId = response.Account.Username;
                LogIn(Statics.LoginId);
            }
            else
            {
                MessageBox.Show(response.Message);
            }
        }

        public void LogIn(string username)
        {
            this._Username.Text = username.ToUpper();
            SPLoggedIn.Visibility = Visibility.Visible;
            SPNotLoggedIn.Visibility = Visibility.Hidden;
        }
        public void LogOut()
        {
            Statics.LoginId = string.Empty;
            this._Username.Text = "";
            SPLoggedIn.Visibility = Visibility.Hidden;
            SPNotLoggedIn.Visibility = Visibility.Visible;
        }

        private void BtnLogout_Click(object sender, RoutedEventArgs e)
        {
            this.LogOut();
        }
    }
}
