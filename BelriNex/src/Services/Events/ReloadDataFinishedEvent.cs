/*
 * Payload-free event whose type alone signals that reloading has finished.
 */
namespace BelriNex.Services.Events
{
    public class ReloadDataFinishedEvent : IEvent
    {
        #region Constructors

        public ReloadDataFinishedEvent()
        {
        }

        #endregion Constructors
    }
}
