using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using IdentityModel.OidcClient.Browser;
using Xamarin.Essentials;

namespace BelriNex.Services.Authentication
{
    /// <summary>
    /// Bridges OidcClient's browser abstraction to WebAuthenticator from Xamarin.Essentials.
    /// </summary>
    public class Browser : IBrowser
    {
        public async Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The cancellation token is not passed on, so cancelling has no effect on the
            // authenticator flow.
            var result = await WebAuthenticator.AuthenticateAsync(new System.Uri(options.StartUrl), new System.Uri(options.EndUrl));

            return new BrowserResult
            {
                Response = ParseAuthenticatorResult(result, options.EndUrl)
            };
        }

        /// <summary>
        /// Parse properties from authenticator so that they can be passed to <see cref="BrowserResult">BrowserResult</see>.<see cref="BrowserResult.Response">Response</see>
        /// </summary>
        /// <param name="result"><see cref="WebAuthenticatorResult">WebAuthenticatorResult</see>  from <see cref="WebAuthenticator">WebAuthenticator</see> from Xamarin.Essentials</param>
        /// <param name="redirectUri">Redirect URI where the flow will land</param>
        /// <returns>URL as String</returns>
        /// <remarks>
        /// The window will be closed when a specified redirect URL is reached.
        /// Therefor, the URI (CallbackScheme) has to be registered inside the iOS and Android platform projects
        /// </remarks>
        private string ParseAuthenticatorResult(WebAuthenticatorResult result, string redirectUri)
        {
            // An absent key (an error response, or the end-session callback) reads as empty, so
            // OidcClient reports the missing code as an error result.
            var properties = result?.Properties ?? new Dictionary<string, string>();
            properties.TryGetValue("code", out var code);
            properties.TryGetValue("scope", out var scope);
            properties.TryGetValue("state", out var state);
            properties.TryGetValue("session_state", out var sessionState);

            // Rebuilds a redirect URL with the values in the fragment so OidcClient can parse the
            // response as if from a browser.
            return $"{redirectUri}#code={code}&scope={scope}&state={state}&session_state={sessionState}";
        }
    }
}
