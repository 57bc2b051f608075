/*
 * Declares generic observer registration: adding one, removing one, or removing all observers.
 */
namespace BelriNex.Services
{
	public interface IObservable<TObserverModel>
	{
		void Register(TObserverModel anObserver);

		void UnRegister(TObserverModel anObserver);

		void UnRegisterAll();
	}
}
