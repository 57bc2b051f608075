/*
 * Broadcasts application events to registered observers: each NotifyObservers method builds an
 * event and passes it to EventTriggered on every observer. Observers live in a static Hashtable
 * keyed by the observer itself, so all EventService instances share one registry. Each broadcast
 * iterates a clone of the table, so an observer may register or unregister others, or itself,
 * while being notified without breaking the loop. Such changes take effect from the next
 * broadcast.
 */
using System;
using System.Collections;
using BelriNex.Services.Events;

namespace BelriNex.Services.Notifications
{
    public class EventService : IEventService, IObservable<IEventObserver>
    {
        /// <summary>
        /// Key and value are the same observer, and only the keys are read. Hashtable keeps no
        /// ordering, so observers are not notified in registration order.
        /// </summary>
        private static Hashtable _eventObserverContainer = new Hashtable();

        public EventService()
        {
        }

        /// <summary>
        ///     Fügt ein EventObserver hinzu
        /// </summary>
        /// <param name="anEventObserver">der Observer</param>
        public void Register(IEventObserver anEventObserver)
        {
            // Hashtable.Add throws ArgumentException when the observer is already registered, so
            // each observer can be registered only once until it is removed.
            _eventObserverContainer.Add(anEventObserver, anEventObserver);
        }

        /// <summary>
        ///     Entfernt einen EventObserver
        /// </summary>
        /// <param name="anEventObserver">der Observer</param>
        public void UnRegister(IEventObserver anEventObserver)
        {
            // Unregistering an observer that is not present does nothing.
            if (_eventObserverContainer.Contains(anEventObserver))
                _eventObserverContainer.Remove(anEventObserver);
        }

        public void UnRegisterAll()
        {
            _eventObserverContainer.Clear();
        }

        public void NotifyObserversTrackingStateChanged(bool trackingState)
        {
            // Clone takes a shallow snapshot of the table. A new TrackingStateEvent is created for
            // each observer, so one observer changing it does not affect what the next observer
            // receives.
            foreach (IEventObserver observer in ((Hashtable) _eventObserverContainer.Clone()).Keys)
                observer.EventTriggered(new TrackingStateEvent { TrackingState = trackingState });
        }

        public void NotifyObserversAuthenticationStateChanged(object sender, bool authenticationState, AuthenticationResult result)
        {
            // Follows the same pattern: every observer gets its own event object holding the same
            // sender, state and result values.
            foreach (IEventObserver observer in ((Hashtable) _eventObserverContainer.Clone()).Keys)
                observer.EventTriggered(new AuthenticationStateEvent
                {
                    Sender = sender,
                    AuthenticationState = authenticationState,
                    AuthenticationResult = result
                });
        }

        public void NotifyObserversReloadData()
        {
            foreach (IEventObserver observer in ((Hashtable) _eventObserverContainer.Clone()).Keys)
                observer.EventTriggered(new ReloadDataEvent());
        }

        public void NotifyObserversReloadDataFinished()
        {
            foreach (IEventObserver observer in ((Hashtable) _eventObserverContainer.Clone()).Keys)
                observer.EventTriggered(new ReloadDataFinishedEvent());
        }

        public void NotifyObserversDisplayErrorMessage(string displayMessage)
        {
            foreach (IEventObserver observer in ((Hashtable) _eventObserverContainer.Clone()).Keys)
                observer.EventTriggered(new DisplayErrorEvent { DisplayMessage = displayMessage });
        }
        
        public void NotifyObserversDisplayWarning(string displayMessage)
        {
            foreach (IEventObserver observer in ((Hashtable) _eventObserverContainer.Clone()).Keys)
                observer.EventTriggered(new DisplayWarningEvent { DisplayMessage = displayMessage });
        }

        public void NotifyObserversStartLogout()
        {
            foreach (IEventObserver observer in ((Hashtable) _eventObserverContainer.Clone()).Keys)
                observer.EventTriggered(new StartLogoutEvent());
        }

        public void NotifyObserversDisplaySnackbarMessage(string message)
        {
            foreach (IEventObserver observer in ((Hashtable) _eventObserverContainer.Clone()).Keys)
                observer.EventTriggered(new DisplaySnackbarEvent { DisplayMessage = message });
        }

        public void NotifyObserversNavigateToLogsPage()
        {
            foreach (IEventObserver observer in ((Hashtable) _eventObserverContainer.Clone()).Keys)
                observer.EventTriggered(new NavigateToLogsPageEvent());
        }

        public void NotifyObserversNavigateToPrivacyPage()
        {
            foreach (IEventObserver observer in ((Hashtable) _eventObserverContainer.Clone()).Keys)
                observer.EventTriggered(new NavigateToPrivacyPageEvent());
        }
    }
}
