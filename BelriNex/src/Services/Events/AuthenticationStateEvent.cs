/*
 * Carries an authentication change: the new state flag, the object that raised it, and the
 * operation's result.
 */
namespace BelriNex.Services.Events
{
    public class AuthenticationStateEvent : IEvent
    {
        #region Properties

        public bool AuthenticationState { get; set; }
        public object Sender { get; set; }
        public AuthenticationResult AuthenticationResult { get; set; }

        #endregion Properties
    }
}
