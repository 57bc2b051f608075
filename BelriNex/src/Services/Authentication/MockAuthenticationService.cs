/*
 * Reports every caller as authenticated and raises a positive authentication-state event each time
 * it is asked. Sign-out raises a negative event with an Ok result and completes at once.
 * Requesting an access token or logging in throws NotImplementedException.
 */
using System.Threading.Tasks;
using BelriNex.Services.Events;
using BelriNex.Services.Notifications;

namespace BelriNex.Services.Authentication
{
    public class MockAuthenticationService : IAuthenticationService
    {
        #region Fields

        /// <summary>
        /// Static, so each new instance replaces the event service used by all instances.
        /// </summary>
        private static IEventService _eventService;

        #endregion Fields

        #region Constructors

        public MockAuthenticationService(IEventService eventService)
        {
            _eventService = eventService;
        }

        #endregion Constructors

        /// <summary>
        /// Raises the positive state event on every call, not only when the state changes.
        /// </summary>
        public Task<bool> IsAuthenticated(object sender)
        {
            _eventService.NotifyObserversAuthenticationStateChanged(sender, true, AuthenticationResult.Ok);
            return Task.FromResult(true);
        }
        
        public Task<string> GetAccessToken(object sender)
        {
            throw new System.NotImplementedException();
        }
        public Task Authenticate(object sender)
        {
            throw new System.NotImplementedException();
        }
        /// <summary>
        /// Nothing is cleared here; the only effect is the logged-out event.
        /// </summary>
        public Task SignOut(object sender)
        {
            _eventService.NotifyObserversAuthenticationStateChanged(sender, false, AuthenticationResult.Ok);
            return Task.CompletedTask;
        }
    }
}
