/*
 * Builds a temp folder with a matching file, a file of the wrong size and a same-size file with
 * other content. It lists those three and one absent file, all with one size and hash, then checks
 * which ones GetOutdatedFilesAsync reports.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SolsaVik.Libs;
using Xunit;

namespace SolsaVik.Tests
{
    public class DownloaderTests
    {
        [Fact]
        public async Task FindsTheMissingWrongSizeAndWrongHashFilesOutOfDate()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            Directory.CreateDirectory(Path.Combine(folder, "data"));
            File.WriteAllText(Path.Combine(folder, "data", "same.txt"), "hello");
            File.WriteAllText(Path.Combine(folder, "data", "size.txt"), "hello!");
            // Five bytes like the listed size, so only the MD5 comparison can catch it.
            File.WriteAllText(Path.Combine(folder, "hash.txt"), "jello");
            // "hello" is 5 bytes with MD5 5d41402abc4b2a76b9719d911017c592; the list gives it in upper case.
            string entry = "{{\"name\":\"{0}\",\"url\":\"http://127.0.0.1/{0}\",\"size\":5,\"hash\":\"5D41402ABC4B2A76B9719D911017C592\"}}";
            // string.Format puts each name into both name and url; the doubled braces stay
            // literal.
            string json = "[" + string.Join(",", new[] { "data/same.txt", "data/size.txt", "hash.txt", "data/missing.txt" }
                .Select(name => string.Format(entry, name))) + "]";

            using (new TestServer("GetGameFiles", request => json))
            {
                var outdated = await Downloader.GetOutdatedFilesAsync(folder);

                Assert.Equal(new[] { "data/size.txt", "hash.txt", "data/missing.txt" }, outdated.Select(file => file.Name));
            }

            // With the server gone the check throws, so that CheckForGameUpdates retries.
            await Assert.ThrowsAsync<InvalidOperationException>(() => Downloader.GetOutdatedFilesAsync(folder));
        }
    }
}
