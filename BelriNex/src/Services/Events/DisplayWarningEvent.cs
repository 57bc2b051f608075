/*
 * Event carrying a single message string for a warning display.
 */
namespace BelriNex.Services.Events
{
    public class DisplayWarningEvent : IEvent
    {
        #region Properties

        public string DisplayMessage { get; set; }

        #endregion Properties
    }
}
