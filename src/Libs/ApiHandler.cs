using SolsaVik.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace SolsaVik.Libs
{
    /// <summary>
    /// Calls the update server. Every address is Settings.Default.ApiUrl followed by the endpoint's
    /// name.
    /// </summary>
    static class ApiHandler
    {
        private static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// Returns null when the server can't be reached or answers with an error status.
        /// </summary>
        private static async Task<string> GetStringAsync(string endpoint)
        {
            try
            {
                return await client.GetStringAsync(Settings.Default.ApiUrl + endpoint);
            }
            catch
            {
                return null;
            }
        }

        private static async Task<Newton.LauncherInfo> GetLauncherInfoAsync()
        {
            string json = await GetStringAsync("GetLauncherInfo");
            return json == null ? null : Newton.LauncherInfo.FromJson(json);
        }

        /// <summary>
        /// True when the updater file is missing from the working folder or older than the
        /// server's updater_version. False when the server can't be reached.
        /// </summary>
        public static async Task<bool> CompareUpdaterVersionAsync()
        {
            Newton.LauncherInfo info = await GetLauncherInfoAsync();
            if (info == null || !Version.TryParse(info.UpdaterVersion, out Version serverVersion))
                return false;

            if (!File.Exists(Settings.Default.UpdaterExePath))
                return true;

            FileVersionInfo file = FileVersionInfo.GetVersionInfo(Settings.Default.UpdaterExePath);
            return new Version(file.FileMajorPart, file.FileMinorPart, file.FileBuildPart, file.FilePrivatePart) < serverVersion;
        }

        /// <summary>
        /// True when the server's launcher_version is newer than this assembly's version. False
        /// when the server can't be reached.
        /// </summary>
        public static async Task<bool> CompareLauncherVersionAsync()
        {
            Newton.LauncherInfo info = await GetLauncherInfoAsync();
            return info != null
                && Version.TryParse(info.LauncherVersion, out Version serverVersion)
                && serverVersion > Assembly.GetExecutingAssembly().GetName().Version;
        }

        public static async Task<string> GetUpdaterDownloadUrl() => (await GetLauncherInfoAsync())?.UpdaterUrl;

        public static async Task<string> GetLauncherDownloadUrl() => (await GetLauncherInfoAsync())?.LauncherUrl;

        public static Task<string> GETServerStatusJSONAsync() => GetStringAsync("GetServerStatus");

        public static Task<string> GETGameFilesJSONAsync() => GetStringAsync("GetGameFiles");

        public static Task<string> GETNewsJSONAsync() => GetStringAsync("GetNews");

        public static Task<string> GETSlidesJSONAsync() => GetStringAsync("GetSlides");

        /// <summary>
        /// Posts the name and password as form fields. Returns null when the server can't be
        /// reached or its answer is not a login response.
        /// </summary>
        public static async Task<Newton.LoginResponse> LoginAsync(string username, string password)
        {
            FormUrlEncodedContent form = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "username", username },
                { "password", password }
            });
            try
            {
                HttpResponseMessage response = await client.PostAsync(Settings.Default.ApiUrl + "Login", form);
                return Newton.LoginResponse.FromJson(await response.Content.ReadAsStringAsync());
            }
            catch
            {
                return null;
            }
        }
    }
}
