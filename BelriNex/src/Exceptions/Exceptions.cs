/*
 * Exception types that mark particular failures; NoInternetConnectionException,
 * NotAuthorizedException and ConflictException carry nothing, two others carry only a message, and
 * HttpRequestException also keeps the HttpResponse it failed on.
 */
using System;
using BelriNex.Models.Networking;

namespace BelriNex.Exceptions
{
    public class NoInternetConnectionException : Exception
    {
    }

    public class MissingAuthenticationException : Exception
    {
        public MissingAuthenticationException(string message) : base(message)
        {
        }
    }

    public class NotAuthorizedException : Exception
    {
    }

    public class ConflictException : Exception
    {
    }

    public class AuthenticationFailureException : Exception
    {
        public AuthenticationFailureException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// A request that failed with an unexpected status; Response holds the answer.
    /// </summary>
    public class HttpRequestException : Exception
    {
        public HttpRequestException(string message, HttpResponse response) : base(message)
        {
            Response = response;
        }

        /// <summary>
        /// Read-only, set once by the constructor, and may be null if the caller passed null.
        /// </summary>
        public HttpResponse Response { get; }
    }
}
