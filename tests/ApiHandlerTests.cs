/*
 * Runs ApiHandler against a TestServer, which answers one endpoint and points
 * Settings.Default.ApiUrl at itself inside each using block. The tests cover the two version
 * comparisons, the download URL, reading the status, form login, and the false or null results
 * when nothing listens. They rewrite the shared Settings.Default, so they rely on tests not
 * running in parallel.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using SolsaVik.Libs;
using SolsaVik.Properties;
using Xunit;

namespace SolsaVik.Tests
{
    public class ApiHandlerTests
    {
        /// <summary>
        /// Uses the server's snake_case keys; only the two versions change between tests.
        /// </summary>
        private static string LauncherInfo(string launcherVersion, string updaterVersion) =>
            "{\"launcher_version\":\"" + launcherVersion + "\",\"launcher_url\":\"http://127.0.0.1/PL%20Launcher.exe\","
            + "\"updater_version\":\"" + updaterVersion + "\",\"updater_url\":\"http://127.0.0.1/Updater.exe\"}";

        [Fact]
        public async Task OffersTheLauncherOnlyWhenTheServerVersionIsNewer()
        {
            string json = LauncherInfo("1.0.0.0", "1.0.0.0");
            using (new TestServer("GetLauncherInfo", request => json))
            {
                Assert.False(await ApiHandler.CompareLauncherVersionAsync());
                // The handler lambda captured json, so reassigning it changes what the server
                // sends next. Every ApiHandler call fetches GetLauncherInfo again.
                json = LauncherInfo("1.0.0.1", "1.0.0.0");
                Assert.True(await ApiHandler.CompareLauncherVersionAsync());
                // The URL comes back exactly as sent, %20 included.
                Assert.Equal("http://127.0.0.1/PL%20Launcher.exe", await ApiHandler.GetLauncherDownloadUrl());
            }
        }

        [Fact]
        public async Task OffersTheUpdaterWhenItsFileIsMissingButNotWhenItsVersionMatches()
        {
            // A fresh, empty folder, so Updater.exe starts out missing.
            string folder = Directory.CreateTempSubdirectory().FullName;
            Settings.Default["UpdaterExePath"] = Path.Combine(folder, "Updater.exe");
            using (new TestServer("GetLauncherInfo", request => LauncherInfo("1.0.0.0", "1.0.0.0")))
            {
                // Equal versions still give true because the file is absent.
                Assert.True(await ApiHandler.CompareUpdaterVersionAsync());
                // The launcher's own assembly stands in for an updater of file version 1.0.0.0.
                File.Copy(typeof(ApiHandler).Assembly.Location, Path.Combine(folder, "Updater.exe"));
                Assert.False(await ApiHandler.CompareUpdaterVersionAsync());
            }
        }

        [Fact]
        public async Task ReadsTheServerStatus()
        {
            using (new TestServer("GetServerStatus", request => "{\"server_status\":1}"))
            {
                // Online is read from the server_status key.
                Assert.Equal(1, Newton.ServerStatus.FromJson(await ApiHandler.GETServerStatusJSONAsync()).Online);
            }
        }

        [Fact]
        public async Task LogsInOnlyWithTheAccountsPassword()
        {
            using (new TestServer("Login", request =>
            {
                string form = new StreamReader(request.InputStream).ReadToEnd();
                // FormUrlEncodedContent encodes "&" as %26, so "s&cret" arrives as s%26cret. The
                // exact match also fixes the field order as username, then password.
                return form == "username=tester&password=s%26cret"
                    ? "{\"authenticated\":true,\"acessToken\":\"abc\",\"account\":{\"username\":\"tester\"}}"
                    : "{\"authenticated\":false,\"message\":\"Wrong name or password\"}";
            }))
            {
                Newton.LoginResponse accepted = await ApiHandler.LoginAsync("tester", "s&cret");
                // A refusal comes back as a parsed response, not null.
                Newton.LoginResponse refused = await ApiHandler.LoginAsync("tester", "wrong");

                Assert.True(accepted.Authenticated);
                Assert.Equal("tester", accepted.Account.Username);
                Assert.False(refused.Authenticated);
                Assert.Equal("Wrong name or password", refused.Message);
            }
        }

        [Fact]
        public async Task GivesNoUpdateNoStatusAndNoLoginWhenTheServerCantBeReached()
        {
            // Nothing listens on the FreeUrl port, so every request fails to connect.
            Settings.Default["ApiUrl"] = TestServer.FreeUrl() + "launcher/";
            // A path that does not exist. The false result then shows the unreachable server is
            // checked before the missing file, which would give true.
            Settings.Default["UpdaterExePath"] = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".exe");

            Assert.False(await ApiHandler.CompareUpdaterVersionAsync());
            Assert.False(await ApiHandler.CompareLauncherVersionAsync());
            Assert.Null(await ApiHandler.GETServerStatusJSONAsync());
            Assert.Null(await ApiHandler.LoginAsync("tester", "secret"));
        }
    }
}
