/*
 * Event carrying one message string, DisplayMessage, and nothing else.
 */
namespace BelriNex.Services.Events
{
    public class DisplayErrorEvent : IEvent
    {
        #region Properties

        public string DisplayMessage { get; set; }

        #endregion Properties
    }
}
