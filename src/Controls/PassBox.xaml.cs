/*
 * Swaps a password box with a placeholder box. When the password box loses focus holding nothing
 * or only whitespace, it is hidden and the placeholder is shown. Focusing the placeholder reverses
 * the swap and moves focus into the password box.
 */
using System.Windows;
using System.Windows.Controls;

namespace SolsaVik.Controls
{
    /// <summary>
    /// Interaction logic for PassBox.xaml
    /// </summary>
    public partial class PassBox : UserControl
    {
        public PassBox()
        {
            InitializeComponent();
        }

        private void PASSWORD_GotFocus(object sender, RoutedEventArgs e)
        {
            // A box holding exactly the literal text USERNAME is emptied when it gains focus.
            if (PASSWORD.Password == "USERNAME")
                PASSWORD.Password = string.Empty;
        }

        private void PASSWORD_LostFocus(object sender, RoutedEventArgs e)
        {
            // IsNullOrWhiteSpace also covers empty input, so input of three spaces swaps the boxes
            // too.
            if (string.IsNullOrEmpty(PASSWORD.Password) || string.IsNullOrWhiteSpace(PASSWORD.Password))
            {
                PASSWORD.Visibility = Visibility.Collapsed;
                FakeBox.Visibility = Visibility.Visible;
            }
        }

        private void FakeBox_GotFocus(object sender, RoutedEventArgs e)
        {
            FakeBox.Visibility = Visibility.Collapsed;
            PASSWORD.Visibility = Visibility.Visible;
            // Focus is moved only after the box is made visible. SelectAll selects any whitespace
            // left in it, so typing replaces it.
            PASSWORD.Focus();
            PASSWORD.SelectAll();
        }
    }
}
