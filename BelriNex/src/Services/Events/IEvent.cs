namespace BelriNex.Services.Events
{
    /// <summary>
    /// Marks an app-wide event sent to the IEventObserver.
    /// </summary>
    public interface IEvent
    {
    }
}
