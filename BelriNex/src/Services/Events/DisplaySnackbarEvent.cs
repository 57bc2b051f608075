/*
 * Event whose only content is the message text for a snackbar.
 */
namespace BelriNex.Services.Events
{
    public class DisplaySnackbarEvent : IEvent
    {
        #region Properties

        public string DisplayMessage { get; set; }

        #endregion Properties
    }
}
