/*
 * Keeps observers in a Hashtable used as a set, each stored as both key and value, and broadcasts
 * app model and group changes to them. A group change first awaits the app service storing the new
 * group, then calls each observer that is not reference-equal to the sender. Both broadcasts loop
 * over a clone of the table, so an observer may register or unregister while being notified
 * without breaking the loop.
 */
using System.Collections;
using System.Threading.Tasks;
using BelriNex.Models;
using BelriNex.Services.Domain;

namespace BelriNex.Services
{
    /// <summary>
    /// Keeps the registered screens and tells them of model and group changes.
    /// </summary>
    public class DefaultAppModelProvider : IAppModelProvider
    {
        /// <summary>
        /// Static table shared by all instances, as in EventService.
        /// </summary>
        private static Hashtable _observerContainer = new Hashtable();
        private readonly IAppService _appService;

        public DefaultAppModelProvider(IAppService appService)
        {
            _appService = appService;
        }

        public void Register(IAppModelObserver anObserver)
        {
            // Registering the same observer twice keeps one entry, as the indexer overwrites.
            _observerContainer[anObserver] = anObserver;
        }

        public void UnRegister(IAppModelObserver anObserver)
        {
            _observerContainer.Remove(anObserver);
        }

        public void UnRegisterAll()
        {
            _observerContainer.Clear();
        }

        public void NotifyObserversAppModelChanged(AppModel appModel)
        {
            foreach (IAppModelObserver observer in ((Hashtable) _observerContainer.Clone()).Keys)
                observer.NotifyAppModelChanged(appModel);
        }

        public async Task NotifyObserversGroupChanged(object sender, string groupId)
        {
            // If storing the group throws, no observer is told.
            await _appService.SetCurrentGroup(groupId);
            foreach (IAppModelObserver observer in ((Hashtable) _observerContainer.Clone()).Keys)
                if (observer != sender)
                    observer.NotifyGroupChanged(groupId);
        }
    }
}
