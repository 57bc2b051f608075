/*
 * Declares the single callback through which an observer receives each triggered event.
 */
using BelriNex.Services.Events;

namespace BelriNex.Services
{
	public interface IEventObserver
	{
		void EventTriggered(IEvent e);
	}
}
