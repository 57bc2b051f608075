/*
 * Event carrying a single boolean flag for the new tracking state.
 */
namespace BelriNex.Services.Events
{
    public class TrackingStateEvent : IEvent
    {
        #region Properties

        public bool TrackingState { get; set; }

        #endregion Properties
    }
}
