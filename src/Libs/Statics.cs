/*
 * Process-wide shared state: the main launcher window and the current login id.
 */
namespace SolsaVik.Libs
{
    class Statics
    {
        public static Launcher mainWindow;
        public static string LoginId = string.Empty;
    }
}
