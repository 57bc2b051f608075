/*
 * Plain holder of tokens with an expiry check.
 */
using System;

namespace BelriNex.Models.Authentication
{
    /// <summary>
    /// The signed-in user's tokens.
    /// </summary>
    public class User
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public string IdentityToken { get; set; }
        public DateTimeOffset AccessTokenExpiration { get; set; }
        /// <summary>
        /// Also true at the exact expiration instant; an unset expiration is
        /// DateTimeOffset.MinValue, so it always counts as expired.
        /// </summary>
        public bool AccessTokenExpired => AccessTokenExpiration <= DateTimeOffset.Now;
    }
}
