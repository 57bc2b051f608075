/*
 * Payload-free event; its type alone identifies the request to open the logs page.
 */
namespace BelriNex.Services.Events
{
    public class NavigateToLogsPageEvent : IEvent
    {
        #region Constructors

        public NavigateToLogsPageEvent()
        {
        }

        #endregion Constructors
    }
}
