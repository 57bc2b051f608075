using System;

namespace BelriNex.Constants
{
    /// <summary>
    /// Server addresses, read from the settings BELRINEX_API_URL and BELRINEX_AUTHORITY_URL.
    /// </summary>
    public static class ApiConstants
    {
        /// <summary>
        /// Base of the API; ends in "/" so relative request URIs are appended to it.
        /// </summary>
        public static Uri ApiUrl { get; } = new Uri(Setting("BELRINEX_API_URL", "https://api.example").TrimEnd('/') + "/");

        /// <summary>
        /// The sign-in service (OpenID Connect authority).
        /// </summary>
        public static string AuthorityUrl { get; } = Setting("BELRINEX_AUTHORITY_URL", "https://login.example");

        // The legal documents, served beside the API.
        public static Uri TosUrl => new Uri(ApiUrl, "legal/tos");
        public static Uri PrivacyUrl => new Uri(ApiUrl, "legal/privacy");
        public static Uri ImprintUrl => new Uri(ApiUrl, "legal/imprint");

        private static string Setting(string name, string defaultValue)
        {
            var value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }
    }
}
