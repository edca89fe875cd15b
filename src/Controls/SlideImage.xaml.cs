/*
 * Shows one slide picture from a web address by passing the address to the shared image loader
 * once the control has loaded.
 */
using System.Windows;
using System.Windows.Controls;

namespace SolsaVik.Controls
{
    /// <summary>
    /// Lógica interna para SlideImage.xaml
    /// </summary>
    public partial class SlideImage : UserControl
    {
        private string pSlideUrl;

        public SlideImage(string _slideUrl)
        {
            InitializeComponent();

            pSlideUrl = _slideUrl;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Absolute kind makes the loader check the address before it displays the picture.
                Libs.Helpers.SetImageSource(IMG, pSlideUrl, System.UriKind.Absolute);
            }
            catch { }
        }
    }
}
