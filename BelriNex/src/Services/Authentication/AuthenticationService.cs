using System;
using System.Threading.Tasks;
using AutoMapper;
using IdentityModel.OidcClient;
using Microsoft.Extensions.Logging;
using BelriNex.Exceptions;
using BelriNex.Models.Authentication;
using BelriNex.Services.Connectivity;
using BelriNex.Services.Events;
using BelriNex.Services.Notifications;
using BelriNex.Services.Storage;
using Xamarin.Essentials;

namespace BelriNex.Services.Authentication
{
    /// <summary>
    /// Holds the signed-in user in a static field, so every instance shares one session, and keeps
    /// it in secure storage under a single key.
    /// </summary>
    public class AuthenticationService : IAuthenticationService
    {
        #region Fields

        private const string UserStorageKey = "user_storage";

        private readonly OidcClient _client;
        private readonly ISecureStorageProvider _storage;
        private readonly IMapper _mapper;
        private readonly ILogger<AuthenticationService> _logger;
        /// <summary>
        /// Static so the restored or signed-in user is shared by all instances; null means no
        /// session is loaded in memory.
        /// </summary>
        private static User _user;
        private static IEventService _eventService;
        private static IConnectivity _connectivity;

        #endregion Fields

        #region Constructors

        public AuthenticationService(OidcClient oidcClient, ISecureStorageProvider storage, IMapper mapper, ILogger<AuthenticationService> logger, IEventService eventService, IConnectivity connectivity)
        {
            _client = oidcClient;
            _storage = storage;
            _mapper = mapper;
            _logger = logger;
            _eventService = eventService;
            _connectivity = connectivity;
        }

        #endregion Constructors

        #region Methods
        
        /// <summary>
        /// Indicates whether the the user is logged in.
        /// </summary>
        /// <returns>User is logged in</returns>
        public async Task<bool> IsAuthenticated(object sender)
        {
            // Passes true so observers learn the outcome, including the signed-out case when
            // nothing could be restored.
            var user = await GetUser(sender, true);
            // A user whose refresh failed has already been cleared, so a non-null user here
            // normally holds a valid token.
            return user != null && !user.AccessTokenExpired;
        }

        /// <summary>
        /// Returns the access token for the current session.
        /// </summary>
        /// <returns>Access Token</returns>
        public async Task<string> GetAccessToken(object sender)
            => (await GetUser(sender))?.AccessToken;

        /// <summary>
        /// Gets the current user.
        /// When there's no current user, trying to restore it from last time.
        /// When refreshing tokens does not work, the user will be cleared.
        /// When everythings works, the events <see cref="AuthenticationState">AuthenticationState changed</see> will be triggered when not deactivated.
        /// </summary>
        /// <param name="sender">Calling instance</param>
        /// <param name="triggerEvent">Specifies whether or not to trigger the <see cref="AuthenticationState">AuthenticationState changed</see> event.</param>
        /// <returns></returns>
        private async Task<User> GetUser(object sender, bool triggerEvent = false)
        {
            // Restore sessions user
            if (_user == null)
            {
                // Only the first call after start-up, or after a clear, reads storage; later calls
                // reuse the static user.
                _user = await RestoreUser();
                // No user found
                if (_user == null)
                {
                    if (triggerEvent)
                    {
                        _eventService.NotifyObserversAuthenticationStateChanged(sender, false, AuthenticationResult.Ok);
                    }
                    // Always null here; the event is raised only when the caller asks for it.
                    return _user;
                }
            }

            // We need to refresh tokens after restoring
            if (!await RefreshTokens(_user))
            {
                // ClearUser always raises the signed-out event, even when triggerEvent is false.
                await ClearUser(sender, AuthenticationResult.Ok);
                // _user is null after ClearUser, so callers get null instead of a user with stale
                // tokens.
                return _user;
            }

            // All fine! Raise Event.
            if (triggerEvent)
            {
                _eventService.NotifyObserversAuthenticationStateChanged(sender, true, AuthenticationResult.Ok);
            }

            return _user;
        }
        
        /// <summary>
        /// Authenticate a user using a native WebView
        /// </summary>
        /// <remarks>Triggers Event <see cref="AuthenticationState">AuthenticationState changed</see></remarks>
        /// <returns>User object as Task</returns>
        public async Task Authenticate(object sender)
        {
            // Checked before LoginAsync so the user gets a clear no-connection error instead of a
            // failed browser flow.
            if (_connectivity.NetworkAccess != NetworkAccess.Internet &&
                _connectivity.NetworkAccess != NetworkAccess.ConstrainedInternet)
            {
                throw new NoInternetConnectionException();
            }

            var result = await _client.LoginAsync(new LoginRequest());

            if (result.IsError)
            {
                throw new AuthenticationFailureException($"Error performing authentication/login: {result.Error}");
            }

            // The user is stored before being published in memory and announced, so a restart
            // restores the same session.
            var user = _mapper.Map<LoginResult, User>(result);

            await _storage.Store(UserStorageKey, user);
            _user = user;
            _eventService.NotifyObserversAuthenticationStateChanged(sender, true, AuthenticationResult.Ok);
        }

        /// <summary>
        /// Logout the user using native WebView and IdentityServer
        /// </summary>
        /// <returns>True when user is loged in, false when not.</returns>
        public async Task SignOut(object sender)
        {
            // Deal with connectivity issues nicely
            if (_connectivity.NetworkAccess != NetworkAccess.Internet &&
                _connectivity.NetworkAccess != NetworkAccess.ConstrainedInternet)
            {
                // Without a connection the server logout is skipped and only local state is
                // cleared, with the result reporting why.
                await ClearUser(sender, AuthenticationResult.NoInternetConnection);
                return;
            }

            try
            {
                // Logout from IdentityServer, see https://github.com/IdentityModel/IdentityModel.OidcClient2/blob/master/docs/05_ClientAPI.md#load-metadata
                await _client.LogoutAsync(new LogoutRequest
                {
                    BrowserDisplayMode = IdentityModel.OidcClient.Browser.DisplayMode.Hidden, // Do it in background
                    IdTokenHint = _user.IdentityToken
                });
            }
            catch (System.Collections.Generic.KeyNotFoundException)
            {
                // Logout from IdentityServer failed
                // Nevertheless, clear state, user is not authnenticated anymore
            }
            catch (Exception)
            {
                // Any other failure still clears the local session but reports Canceled.
                await ClearUser(sender, AuthenticationResult.Canceled);
                return;
            }

            await ClearUser(sender, AuthenticationResult.Ok);
        }

        /// <summary>
        /// Clears the user and removes it from storage.
        /// Triggers <see cref="AuthenticationState">AuthenticationState changed</see> event.
        /// </summary>
        /// <returns></returns>
        private async Task ClearUser(object sender, AuthenticationResult result)
        {
            // Cleared in memory first so concurrent readers stop seeing the user before the
            // storage call completes.
            _user = null;
            
            await _storage.Clear(UserStorageKey);
            _eventService.NotifyObserversAuthenticationStateChanged(sender, false, result);
        }

        /// <summary>
        /// Restores the user from storage.
        /// </summary>
        /// <returns></returns>
        private async Task<User> RestoreUser()
            => await _storage.Get<User>(UserStorageKey, true);

        /// <summary>
        /// Refreshes tokens of a user. When fetching tokens failed, clear user.
        /// </summary>
        /// <param name="user">User in question</param>
        /// <returns>Tokens could be retrieved successfully</returns>
        private async Task<bool> RefreshTokens(User user)
        {
            // Callers must pass a restored or signed-in user; GetUser only calls this after a null
            // check.
            if (user == null) throw new ArgumentNullException(nameof(user));

            if (!user.AccessTokenExpired)
            {
                _logger.LogInformation("AccessToken is still valid. Re-using it.");
                return true;
            }

            // Only reached once the access token has expired; the stored refresh token is
            // exchanged for a new set.
            var result = await _client.RefreshTokenAsync(user.RefreshToken);
            if (result.IsError)
            {
                _logger.LogError($"Error refreshing tokens: {result.Error}");
                return false;
            }

            // Mutates the shared user in place and then persists it, so memory and storage hold
            // the same tokens.
            user.RefreshToken = result.RefreshToken;
            user.AccessTokenExpiration = result.AccessTokenExpiration;
            user.AccessToken = result.AccessToken;
            user.IdentityToken = result.IdentityToken;

            await _storage.Store(UserStorageKey, user);

            return true;
        }

        #endregion Methods
    }
}
