/*
 * Declares an observable event hub. Observers register through IObservable, and each
 * NotifyObservers method announces one kind of event: tracking or authentication state changes,
 * the start and finish of a data reload, error or warning display, logout, snackbar messages, or
 * navigation requests.
 */
using BelriNex.Services.Events;

namespace BelriNex.Services.Notifications
{
	public interface IEventService :
		IObservable<IEventObserver>
	{
		void NotifyObserversTrackingStateChanged(bool trackingState);

		void NotifyObserversAuthenticationStateChanged(object sender, bool authenticationState,
			AuthenticationResult result);

		void NotifyObserversReloadData();

		void NotifyObserversReloadDataFinished();

		void NotifyObserversDisplayErrorMessage(string displayMessage);

		void NotifyObserversDisplayWarning(string displayMessage);

		void NotifyObserversStartLogout();

		void NotifyObserversDisplaySnackbarMessage(string message);

		void NotifyObserversNavigateToLogsPage();

		void NotifyObserversNavigateToPrivacyPage();
	}
}
