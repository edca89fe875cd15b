/*
 * Small UI helpers. One loads an image into an Image control after an optional reachability check,
 * one checks that a web address answers, and one turns a hex color string into a brush.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SolsaVik.Libs
{
    class Helpers
    {
        /// <summary>
        /// A null address leaves the image unchanged. An absolute address must be well formed and
        /// must pass the reachability check, while a relative address is loaded without checks.
        /// </summary>
        public static async void SetImageSource(Image _image, string _uri, UriKind _uriKind)
        {
            if (_uri != null)
            {
                if(_uriKind == UriKind.Absolute)
                {
                    if (!Uri.IsWellFormedUriString(_uri, UriKind.Absolute))
                        return;

                    if (!await ImageExistsAtUrl(_uri))
                        return;
                }

                BitmapImage bitmapImage = new BitmapImage();

                bitmapImage.BeginInit();
                bitmapImage.UriSource = new Uri(_uri, _uriKind);
                bitmapImage.EndInit();

                _image.Source = bitmapImage;
            }
        }

        /// <summary>
        /// Returns true only when a response arrives and its status is not 404. Any exception gives
        /// false, including the WebException that the request throws for an error status.
        /// </summary>
        public static async Task<bool> ImageExistsAtUrl(string url)
        {
            var httpReq = (HttpWebRequest)WebRequest.Create(url);
            try
            {
                var httpRes = (HttpWebResponse)await httpReq.GetResponseAsync();

                if (httpRes.StatusCode == HttpStatusCode.NotFound)
                    return false;

                httpRes.Close();
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads four hex pairs after the first character as alpha, red, green and blue, so
        /// "#FF336699" gives 255, 51, 102, 153. A shorter string such as "#336699", or a bad digit,
        /// falls back to white.
        /// </summary>
        public static SolidColorBrush GetColorFromHex(string hexColor)
        {
            try
            {
                return new SolidColorBrush(Color.FromArgb(Convert.ToByte(hexColor.Substring(1, 2), 16),
                                                                       Convert.ToByte(hexColor.Substring(3, 2), 16),
                                                                       Convert.ToByte(hexColor.Substring(5, 2), 16),
                                                                       Convert.ToByte(hexColor.Substring(7, 2), 16)));
            }
            catch
            {
                return new SolidColorBrush(Colors.White);
            }
        }
    }
}
