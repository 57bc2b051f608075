/*
 * Payload-free event; its type alone identifies the request to open the privacy page.
 */
namespace BelriNex.Services.Events
{
    public class NavigateToPrivacyPageEvent : IEvent
    {
        #region Constructors

        public NavigateToPrivacyPageEvent()
        {
        }

        #endregion Constructors
    }
}
