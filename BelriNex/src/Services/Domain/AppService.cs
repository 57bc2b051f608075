/*
 * Keeps the app model, with its groups and currently selected group, in a static in-memory cache
 * backed by secure storage, and sends push token and location updates to the web service. Get
 * fills the cache from storage first and fetches v2/app only when forced or when storage held
 * nothing. After a fetch it re-selects the previously chosen group in the new model and persists
 * the result. Group selection and dismissal write through to the same storage key, so RestoreModel
 * can read the last state back. Each network call first checks connectivity and throws
 * NoInternetConnectionException when there is no internet access.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using BelriNex.Exceptions;
using BelriNex.Models;
using BelriNex.Models.Networking;
using BelriNex.Services.Connectivity;
using BelriNex.Services.Networking;
using BelriNex.Services.Storage;
using Xamarin.Essentials;

namespace BelriNex.Services.Domain
{
    /// <summary>
    /// Provides functionality to access application context related data (e.g. carolers, streets, etc.).
    /// </summary>
    public class AppService : IAppService
    {
        private readonly IHttpService _httpService;

        private readonly ISecureStorageProvider _storage;

        /// <summary>
        /// Static, so every AppService instance reads the connectivity passed to the most recently
        /// constructed instance.
        /// </summary>
        private static IConnectivity _connectivity;

        /// <summary>
        /// The single key under which StoreModel writes, RestoreModel reads and DismissAppModel
        /// clears the model; all three must agree on it.
        /// </summary>
        private const string AppStorageKey = "app_model";

        /// <summary>
        /// Static, so all AppService instances share one cached model. It is null until Get
        /// succeeds, and again after DismissAppModel.
        /// </summary>
        private static AppModel _cachedAppModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:BelriNex.Services.Domain.AppService" /> class.
        /// </summary>
        /// <param name="httpService">An implementation of <see cref="IHttpService"/> to use to handle networking commands.</param>
        /// <param name="storage">A <see cref="ISecureStorageProvider"/> used for storing data.</param>
        /// <param name="connectivity">A <see cref="IConnectivity"/> implementation to get current network status.</param>
        public AppService(
            IHttpService httpService,
            ISecureStorageProvider storage,
            IConnectivity connectivity)
        {
            _httpService = httpService;
            _storage = storage;
            _connectivity = connectivity;
        }

        /// <inheritdoc />
        public async Task<AppModel> Get(bool dismissCache)
        {
            // Storage is read only while nothing is cached, so a filled cache spares a storage
            // read on later calls.
            if (_cachedAppModel == null)
            {
                _cachedAppModel = await RestoreModel();
            }

            // A web fetch happens when the caller forces it or when storage held nothing, e.g.
            // Get(false) on a first start with empty storage still fetches. If
            // LoadModelFromWebservice throws, the exception propagates and the previous cache
            // stays as it was.
            if (dismissCache || _cachedAppModel == null)
            {
                var newAppModel = await LoadModelFromWebservice();
                // Reads the old model's group id before the cache is replaced, so a refresh keeps
                // the selection when the new model still contains that group.
                SetCurrentGroup(newAppModel);
                _cachedAppModel = newAppModel;
                await StoreModel();
            }

            return _cachedAppModel;
        }

        /// <summary>
        /// Loads the model from webservice.
        /// </summary>
        /// <returns>A task, returning the new model instance.</returns>
        /// <exception cref="NoInternetConnectionException">Thrown when there is no internet connectivity.</exception>
        /// <exception cref="HttpRequestException">Thrown when a network exception occured.</exception>
        /// <exception cref="InvalidOperationException">Thrown when the body is invalid.</exception>
        private async Task<AppModel> LoadModelFromWebservice()
        {
            // Internet and ConstrainedInternet both count as usable; None, Local and Unknown are
            // rejected before any request is built.
            if (_connectivity.NetworkAccess != NetworkAccess.Internet 
                && _connectivity.NetworkAccess != NetworkAccess.ConstrainedInternet)
            {
                throw new NoInternetConnectionException();
            }
            
            var response = await _httpService.Get(new Uri("v2/app", UriKind.Relative));

            if (response.IsErroneous)
            {
                throw new HttpRequestException($"Error loading {nameof(AppModel)}.", response);
            }

            // An empty or whitespace body is rejected here, so GetBody is only reached with some
            // content to deserialize.
            if (string.IsNullOrWhiteSpace(response.Payload))
            {
                throw new InvalidOperationException("Payload must be given.");
            }

            return response.GetBody<AppModel>();
        }

        /// <inheritdoc />
        public async Task SetPushToken(PushTokenModel pushToken)
        {
            if (_connectivity.NetworkAccess != NetworkAccess.Internet 
                && _connectivity.NetworkAccess != NetworkAccess.ConstrainedInternet)
            {
                throw new NoInternetConnectionException();
            }

            // The connectivity check runs first, so an offline call with a null token throws
            // NoInternetConnectionException rather than ArgumentNullException.
            if (pushToken == null)
            {
                throw new ArgumentNullException(nameof(pushToken));
            }

            var response = await _httpService.Post(new Uri("v2/app/pushtoken", UriKind.Relative), pushToken);

            if (response.IsErroneous)
            {
                throw new HttpRequestException("Error setting push token.", response);
            }
        }

        /// <summary>
        /// Posts a coordinate for the currently selected group. The group id comes from Get(false),
        /// which may itself fetch the model from the web when neither cache nor storage has one.
        /// </summary>
        public async Task SetLocation(GeocoordinateModel geocoordinate)
        {
            if (_connectivity.NetworkAccess != NetworkAccess.Internet 
                && _connectivity.NetworkAccess != NetworkAccess.ConstrainedInternet)
            {
                throw new NoInternetConnectionException();
            }

            if (geocoordinate == null)
            {
                throw new ArgumentNullException(nameof(geocoordinate));
            }

            // Get group ID
            var appModel = await Get(false);
            // Fails when no group is selected or its id is blank, e.g. when the fetched model had
            // an empty Groups list and the selection was left null.
            if (string.IsNullOrWhiteSpace(appModel?.Group?.Id))
            {
                throw new InvalidOperationException("Group with valid ID is required!");
            }
            var groupId = appModel.Group.Id;
            
            var response = await _httpService.Post(new Uri($"v2/app/setlocation/{groupId}", UriKind.Relative), geocoordinate);

            if (response.IsErroneous)
            {
                throw new HttpRequestException("Error setting location!", response);
            }
        }

        /// <inheritdoc />
        public async Task SetCurrentGroup(GroupModel group)
        {
            // Needs a cached model, so Get must have succeeded first. The group is not checked
            // against Groups and is persisted at once.
            if (group == null)
            {
                throw new ArgumentNullException(nameof(group));
            }

            if (_cachedAppModel == null)
            {
                throw new InvalidOperationException($"{nameof(_cachedAppModel)} must not be null!");
            }

            _cachedAppModel.Group = group;
            await StoreModel();
        }

        /// <inheritdoc />
        public async Task SetCurrentGroup(string groupId)
        {
            if (groupId == null)
            {
                throw new ArgumentNullException(nameof(groupId));
            }

            if (_cachedAppModel == null)
            {
                throw new InvalidOperationException($"{nameof(_cachedAppModel)} must not be null!");
            }

            // An id not present in Groups yields null, which the overload above rejects with
            // ArgumentNullException.
            await SetCurrentGroup(_cachedAppModel.Groups.FirstOrDefault(x => x.Id == groupId));
        }

        /// <inheritdoc />
        public async Task DismissAppModel()
        {
            // Clearing both cache and storage forces the next Get to fetch from the web service.
            _cachedAppModel = null;
            await _storage.Clear(AppStorageKey);
        }

        /// <summary>
        /// Stores the model to the storage.
        /// </summary>
        /// <returns>A task.</returns>
        /// <exception cref="InvalidOperationException">Thrown when model is invalid.</exception>
        private async Task StoreModel()
        {
            if (_cachedAppModel == null)
            {
                throw new InvalidOperationException("Model cannot be null.");
            }

            await _storage.Store(AppStorageKey, _cachedAppModel);
        }
        
        /// <summary>
        /// Restores the model from the storage.
        /// </summary>
        /// <returns>Restored model or null, if no model has been stored yet.</returns>
        private async Task<AppModel> RestoreModel()
        {
            // Get calls this only while the cache is null, so in practice it returns whatever
            // storage holds under the key.
            return _cachedAppModel ?? await _storage.Get<AppModel>(AppStorageKey);
        }

        /// <summary>
        /// Try to set current group.
        /// </summary>
        private void SetCurrentGroup(AppModel newAppModel)
        {
            // Captures the previous selection's id before overwriting the cache. Example: previous
            // G2 and new Groups [G1, G2] selects G2; new Groups [G1, G3] selects G1; null Groups
            // leaves Group null. With no previous model the id is null, so the first group is
            // chosen unless some group has a null id.
            var currentGroupId = _cachedAppModel?.Group?.Id;
            _cachedAppModel = newAppModel;
            
            // Comparing with true turns the nullable result for a null Groups into false, which
            // sends that case to the else branch.
            if (_cachedAppModel.Groups?.Any(g => g.Id == currentGroupId) == true)
            {
                _cachedAppModel.Group = _cachedAppModel.Groups?.FirstOrDefault(x => x.Id == currentGroupId);
            }
            else
            {
                _cachedAppModel.Group = _cachedAppModel.Groups?.FirstOrDefault();
            }
        }
    }
}
