/*
 * Makes the USERNAME box use the word "USERNAME" as a placeholder, cleared on focus and restored
 * when the box is left blank.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SolsaVik.Controls
{
    /// <summary>
    /// Interaktionslogik für UserBox.xaml
    /// </summary>
    public partial class UserBox : UserControl
    {


        public UserBox()
        {
            InitializeComponent();
        }

        private void USERNAME_GotFocus(object sender, RoutedEventArgs e)
        {

            // Only the exact placeholder is cleared, so a typed name survives refocusing.
            if (USERNAME.Text == "USERNAME")
                USERNAME.Text = String.Empty;

        }

        private void USERNAME_LostFocus(object sender, RoutedEventArgs e)
        {

            if (String.IsNullOrEmpty(USERNAME.Text) || String.IsNullOrWhiteSpace(USERNAME.Text))
                USERNAME.Text = "USERNAME";

        }
    }
}
