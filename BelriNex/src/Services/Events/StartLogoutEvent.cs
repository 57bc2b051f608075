/*
 * Payload-free event whose type alone signals that logout should start.
 */
namespace BelriNex.Services.Events
{
    public class StartLogoutEvent : IEvent
    {
        #region Constructors

        public StartLogoutEvent()
        {
        }

        #endregion Constructors
    }
}
