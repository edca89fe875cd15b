/*
 * Checks that LoginResponse reads its keys, acessToken included, that a date without an offset
 * comes out as UTC, and that ArticlesList turns JSON null into null. The assembly attribute turns
 * off parallel tests for the shared Settings.Default.
 */
using System;
using SolsaVik.Libs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SolsaVik.Tests
{
    public class NewtonTests
    {
        [Fact]
        public void ParsesTheLoginKeysAndReadsDatesWithoutOffsetAsUtc()
        {
            // A zone with an offset, so that a date read as local time would not pass for UTC.
            Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
            // Drops cached zone data so the new TZ takes effect.
            TimeZoneInfo.ClearCachedData();
            Newton.LoginResponse login = Newton.LoginResponse.FromJson(
                "{\"authenticated\":true,\"created\":\"2020-01-02T03:04:05\",\"acessToken\":\"abc\",\"account\":{\"username\":\"tester\"}}");

            Assert.True(login.Authenticated);
            Assert.Equal(new DateTimeOffset(2020, 1, 2, 3, 4, 5, TimeSpan.Zero), login.Created);
            Assert.Equal(TimeSpan.Zero, login.Created.Offset);
            Assert.Equal("abc", login.AcessToken);
            Assert.Equal("tester", login.Account.Username);
            Assert.Null(Newton.ArticlesList.FromJson("null"));
        }
    }
}
