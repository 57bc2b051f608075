/*
 * Payload-free event whose type alone signals that data should be reloaded.
 */
namespace BelriNex.Services.Events
{
    public class ReloadDataEvent : IEvent
    {
        #region Constructors

        public ReloadDataEvent()
        {
        }

        #endregion Constructors
    }
}
