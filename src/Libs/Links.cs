/*
 * Opens one of five community pages, chosen by a numeric id, with the addresses stored in
 * application settings.
 */
using System.Diagnostics;

namespace SolsaVik.Libs
{
    class Links
    {
        public static void OpenLink(int linkId)
        {
            try
            {
                // Ids 1 to 5 select the UrlWebsite, UrlDiscord, UrlForums, UrlFAQ and UrlVoteUs
                // settings in that order. Any other id does nothing, and a failure to start the
                // handler is ignored.
                switch (linkId)
                {
                    case 1:
                        Process.Start(Properties.Settings.Default.UrlWebsite);
                        break;

                    case 2:
                        Process.Start(Properties.Settings.Default.UrlDiscord);
                        break;

                    case 3:
                        Process.Start(Properties.Settings.Default.UrlForums);
                        break;

                    case 4:
                        Process.Start(Properties.Settings.Default.UrlFAQ);
                        break;

                    case 5:
                        Process.Start(Properties.Settings.Default.UrlVoteUs);
                        break;

                    default:
                        break;
                }
            }
            catch { }
        }
    }
}
