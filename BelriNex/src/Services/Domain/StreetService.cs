/*
 * Reports a street's progress to the web service for a given group. Each method checks
 * connectivity, rejects null ids, then posts an empty body to a v1 path built from the street and
 * group ids. An erroneous response becomes an HttpRequestException.
 */
using System;
using BelriNex.Exceptions;
using BelriNex.Models.Networking;
using BelriNex.Services.Connectivity;
using BelriNex.Services.Networking;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace BelriNex.Services.Domain
{
    public class StreetService: IStreetService
    {
        private readonly IHttpService _httpService;
        
        /// <summary>
        /// Static, so every StreetService instance uses the connectivity passed to the most
        /// recently constructed instance.
        /// </summary>
        private static IConnectivity _connectivity;
        
        public StreetService(
            IHttpService httpService,
            IConnectivity connectivity)
        {
            _httpService = httpService;
            _connectivity = connectivity;
        }

        /// <summary>
        /// Connectivity is checked before the arguments, so an offline call with a null id throws
        /// NoInternetConnectionException. The result is always true, because every failure throws
        /// instead.
        /// </summary>
        public async Task<bool> SetStreetInProgress(string streetId, string groupId)
        {
            if (_connectivity.NetworkAccess != NetworkAccess.Internet && _connectivity.NetworkAccess != NetworkAccess.ConstrainedInternet)
            {
                throw new NoInternetConnectionException();
            }

            if (streetId == null)
            {
                throw new ArgumentNullException(nameof(streetId));
            }

            if (groupId == null)
            {
                throw new ArgumentNullException(nameof(groupId));
            }

            // The ids are inserted into the path unchanged; for example, street S1 and group G1
            // post to v1/app/street/S1/inprogress/group/G1 with a null body typed as Object.
            var response = await _httpService.Post<Object>(new Uri($"v1/app/street/{streetId}/inprogress/group/{groupId}", UriKind.Relative), null);

            if (response.IsErroneous)
            {
                throw new HttpRequestException("Error setting street in progress.", response);
            }

            return true;
        }

        public async Task<bool> SetStreetCompleted(string streetId, string groupId)
        {
            if (_connectivity.NetworkAccess != NetworkAccess.Internet && _connectivity.NetworkAccess != NetworkAccess.ConstrainedInternet)
            {
                throw new NoInternetConnectionException();
            }

            if (streetId == null)
            {
                throw new ArgumentNullException(nameof(streetId));
            }

            if (groupId == null)
            {
                throw new ArgumentNullException(nameof(groupId));
            }

            // Follows the same steps as SetStreetInProgress and differs only in the complete path
            // segment and the error message.
            var response = await _httpService.Post<Object>(new Uri($"v1/app/street/{streetId}/complete/group/{groupId}", UriKind.Relative), null);

            if (response.IsErroneous)
            {
                throw new HttpRequestException("Error setting street completed.", response);
            }

            return true;
        }
    }
}
