/*
 * A clickable news entry. The constructor keeps a title and a link, the title is shown once the
 * control has loaded, and a click opens the link with the system's default handler.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace SolsaVik.Controls
{
    /// <summary>
    /// Lógica interna para Article.xaml
    /// </summary>
    public partial class Article : UserControl
    {
        private string pTitle = "";
        private string pUrl = "";

        public Article(string _title, string _url)
        {
            InitializeComponent();

            pTitle = _title;
            pUrl = _url;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            _Title.Text = pTitle;
        }

        private void BtnArticle_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only absolute http or https links are started. Any other text, or a failure to
                // start the handler, does nothing.
                if (Uri.TryCreate(pUrl, UriKind.Absolute, out Uri uri)
                    && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                {
                    Process.Start(uri.AbsoluteUri);
                }
            }
            catch { }
        }
    }
}
