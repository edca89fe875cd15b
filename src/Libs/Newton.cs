/*
 * JSON shapes for server status, a login result with nested account and user records, article,
 * slide and game file lists, and launcher version info. Each FromJson reads through the one shared
 * Converter.Settings, so a change there affects every model.
 */
namespace SolsaVik.Libs
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    internal class Newton
    {
        /// <summary>
        /// The status arrives as a number under server_status. A missing key leaves Online at 0.
        /// </summary>
        public class ServerStatus
        {
            [JsonProperty("server_status")]
            public long Online { get; set; }

            /// <summary>
            /// The JSON text null yields a null object, while malformed JSON or a non-numeric
            /// status throws.
            /// </summary>
            public static ServerStatus FromJson(string json) => JsonConvert.DeserializeObject<ServerStatus>(json, Converter.Settings);
        }

        /// <summary>
        /// Only the attribute strings decide the mapping, spelled exactly as they stand (for
        /// example acessToken), and Json.NET also accepts differences of case. Renaming a C#
        /// property is harmless, but editing an attribute string silently leaves that value at its
        /// default.
        /// </summary>
        public class LoginResponse
        {
            [JsonProperty("authenticated")]
            public bool Authenticated { get; set; }

            /// <summary>
            /// Dates are parsed by the ISO converter in Converter.Settings. Text without an offset
            /// is read as UTC, and a missing key leaves DateTimeOffset.MinValue.
            /// </summary>
            [JsonProperty("created")]
            public DateTimeOffset Created { get; set; }

            [JsonProperty("expiration")]
            public DateTimeOffset Expiration { get; set; }

            [JsonProperty("acessToken")]
            public string AcessToken { get; set; }

            [JsonProperty("account")]
            public Account Account { get; set; }

            [JsonProperty("user")]
            public User User { get; set; }

            [JsonProperty("message")]
            public string Message { get; set; }

            public static LoginResponse FromJson(string json) => JsonConvert.DeserializeObject<LoginResponse>(json, Converter.Settings);
        }

        /// <summary>
        /// Read from the nested account object. Id must be a GUID string, otherwise deserializing
        /// the whole login response throws.
        /// </summary>
        public class Account
        {
            [JsonProperty("username")]
            public string Username { get; set; }

            [JsonProperty("email")]
            public string Email { get; set; }

            [JsonProperty("lastLoginIp")]
            public string LastLoginIp { get; set; }

            [JsonProperty("privilegie")]
            public long Privilegie { get; set; }

            [JsonProperty("cash")]
            public long Cash { get; set; }

            [JsonProperty("birthDate")]
            public DateTimeOffset BirthDate { get; set; }

            [JsonProperty("isActivated")]
            public long IsActivated { get; set; }

            [JsonProperty("regFont")]
            public string RegFont { get; set; }

            [JsonProperty("createdAt")]
            public DateTimeOffset CreatedAt { get; set; }

            /// <summary>
            /// Typed as object, so the token is kept as it arrives. Because date parsing is off, a
            /// date string stays a string, null stays null and a nested object becomes a JObject.
            /// </summary>
            [JsonProperty("updatedAt")]
            public object UpdatedAt { get; set; }

            [JsonProperty("Id")]
            public Guid Id { get; set; }
        }

        /// <summary>
        /// Read from the nested user object. Every key carries a leading underscore that the
        /// attribute strings must keep.
        /// </summary>
        public class User
        {
            [JsonProperty("_registerDate")]
            public DateTimeOffset RegisterDate { get; set; }

            [JsonProperty("_isValid")]
            public bool IsValid { get; set; }

            [JsonProperty("_userId")]
            public string UserId { get; set; }

            [JsonProperty("_userNickname")]
            public string UserNickname { get; set; }

            [JsonProperty("_password")]
            public long Password { get; set; }

            [JsonProperty("_paymentPassword")]
            public long PaymentPassword { get; set; }

            [JsonProperty("_authenticKey")]
            public long AuthenticKey { get; set; }

            [JsonProperty("_authenticExpiration")]
            public DateTimeOffset AuthenticExpiration { get; set; }

            [JsonProperty("_webAuthenticKey")]
            public long WebAuthenticKey { get; set; }

            [JsonProperty("_lastLoginTime")]
            public DateTimeOffset LastLoginTime { get; set; }

            [JsonProperty("_lastLogoutTime")]
            public DateTimeOffset LastLogoutTime { get; set; }

            [JsonProperty("_totalPlayTime")]
            public long TotalPlayTime { get; set; }

            [JsonProperty("_lastIp")]
            public string LastIp { get; set; }

            [JsonProperty("_lastServerNo")]
            public long LastServerNo { get; set; }

            [JsonProperty("_lastWorldNo")]
            public long LastWorldNo { get; set; }

            [JsonProperty("_serviceType")]
            public long ServiceType { get; set; }

            [JsonProperty("_failPasswordCount")]
            public long FailPasswordCount { get; set; }

            /// <summary>
            /// Object-typed like Account.UpdatedAt, so its raw token is kept without conversion.
            /// </summary>
            [JsonProperty("_publisherCryptToken")]
            public object PublisherCryptToken { get; set; }

            [JsonProperty("_membershipType")]
            public long MembershipType { get; set; }

            [JsonProperty("_isAdmissionToSpeedServer")]
            public long IsAdmissionToSpeedServer { get; set; }

            [JsonProperty("_isPcRoom")]
            public bool IsPcRoom { get; set; }

            [JsonProperty("_expirationDate")]
            public object ExpirationDate { get; set; }

            [JsonProperty("_isGuestAccount")]
            public bool IsGuestAccount { get; set; }

            [JsonProperty("_speedServerExpiration")]
            public DateTimeOffset SpeedServerExpiration { get; set; }

            [JsonProperty("_accountExpirationDate")]
            public object AccountExpirationDate { get; set; }

            [JsonProperty("_surveyHWAndSW")]
            public string SurveyHwAndSw { get; set; }

            [JsonProperty("_isAccessBlanceChannel")]
            public bool IsAccessBlanceChannel { get; set; }

            [JsonProperty("_isPremiumChannelPermission")]
            public bool IsPremiumChannelPermission { get; set; }

            [JsonProperty("_isIgnoreCheckCustomizeOnly")]
            public bool IsIgnoreCheckCustomizeOnly { get; set; }

            [JsonProperty("_preAuthenticKey")]
            public long PreAuthenticKey { get; set; }

            [JsonProperty("_isAdultWorldUser")]
            public bool IsAdultWorldUser { get; set; }

            [JsonProperty("_shutDownTime")]
            public DateTimeOffset ShutDownTime { get; set; }

            [JsonProperty("_atField")]
            public string AtField { get; set; }

            [JsonProperty("_isCompleteTesterSubmit")]
            public bool IsCompleteTesterSubmit { get; set; }

            [JsonProperty("_isOtp")]
            public bool IsOtp { get; set; }

            [JsonProperty("_lastMacAddress")]
            public long LastMacAddress { get; set; }

            [JsonProperty("_allCharacterTotalLevel")]
            public long AllCharacterTotalLevel { get; set; }

            [JsonProperty("_isAppliedNickNameChange")]
            public bool IsAppliedNickNameChange { get; set; }

            /// <summary>
            /// This Id is a number, unlike the GUID Id in Account.
            /// </summary>
            [JsonProperty("Id")]
            public long Id { get; set; }
        }

        /// <summary>
        /// FromJson expects a top-level JSON array. An empty array gives an empty list, and null
        /// gives null.
        /// </summary>
        public class ArticlesList
        {
            [JsonProperty("url")]
            public string Url { get; set; }

            [JsonProperty("title")]
            public string Title { get; set; }

            public static List<ArticlesList> FromJson(string json) => JsonConvert.DeserializeObject<List<ArticlesList>>(json, Converter.Settings);
        }

        /// <summary>
        /// Same shape as ArticlesList but a separate type, so either can change without affecting
        /// the other.
        /// </summary>
        public class SlidesList
        {
            [JsonProperty("url")]
            public string Url { get; set; }

            [JsonProperty("title")]
            public string Title { get; set; }

            public static List<SlidesList> FromJson(string json) => JsonConvert.DeserializeObject<List<SlidesList>>(json, Converter.Settings);
        }

        /// <summary>
        /// One entry per downloadable file. Size must be a whole number and Hash is kept as the raw
        /// string.
        /// </summary>
        public class GameFilesList
        {
            [JsonProperty("name")]
            public string Name { get; set; }

            [JsonProperty("url")]
            public string Url { get; set; }

            [JsonProperty("size")]
            public long Size { get; set; }

            [JsonProperty("hash")]
            public string Hash { get; set; }

            public static List<GameFilesList> FromJson(string json) => JsonConvert.DeserializeObject<List<GameFilesList>>(json, Converter.Settings);
        }

        /// <summary>
        /// Versions stay strings, so comparing them is left to the caller.
        /// </summary>
        public class LauncherInfo
        {
            [JsonProperty("launcher_version")]
            public string LauncherVersion { get; set; }

            [JsonProperty("launcher_url")]
            public string LauncherUrl { get; set; }

            [JsonProperty("updater_version")]
            public string UpdaterVersion { get; set; }

            [JsonProperty("updater_url")]
            public string UpdaterUrl { get; set; }

            public static LauncherInfo FromJson(string json) => JsonConvert.DeserializeObject<LauncherInfo>(json, Converter.Settings);
        }

        /// <summary>
        /// MetadataPropertyHandling.Ignore treats keys such as $type as ordinary properties, so
        /// unmapped ones are skipped. DateParseHandling.None stops the reader from turning
        /// date-like text into DateTime early. That leaves IsoDateTimeConverter to parse straight
        /// into DateTimeOffset, assuming UTC when no zone is given.
        /// </summary>
        internal static class Converter
        {
            public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
            {
                MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
                DateParseHandling = DateParseHandling.None,
                Converters =
                {
                    new IsoDateTimeConverter { DateTimeStyles = DateTimeStyles.AssumeUniversal }
                },
            };
        }
    }
}
