/*
 * Reports the outcome of a visit for a group to the backend by posting, with no body, to a
 * relative URL built from both ids. Each call first requires internet access, either full or
 * constrained, and then non-null ids. An erroneous response becomes an HttpRequestException that
 * carries the response, and a completed call returns true.
 */
using System;
using System.Threading.Tasks;
using BelriNex.Exceptions;
using BelriNex.Services.Connectivity;
using BelriNex.Services.Networking;
using Xamarin.Essentials;

namespace BelriNex.Services.Domain
{
    public class VisitService : IVisitService
    {
        #region Fields

        private readonly IHttpService _httpService;
        /// <summary>
        /// Static, so the connectivity of the most recently constructed instance is shared by all
        /// instances.
        /// </summary>
        private static IConnectivity _connectivity;

        #endregion Fields

        #region Constructors

        public VisitService(IHttpService httpService, IConnectivity connectivity)
        {
            _httpService = httpService;
            _connectivity = connectivity;
        }

        #endregion Constructors

        #region Methods
        public async Task<bool> SetVisitNotMet(string visitId, string groupId)
        {
            // The connectivity check runs before the argument checks, so an offline call with null
            // ids throws NoInternetConnectionException, not ArgumentNullException.
            if (_connectivity.NetworkAccess != NetworkAccess.Internet &&
                _connectivity.NetworkAccess != NetworkAccess.ConstrainedInternet)
            {
                throw new NoInternetConnectionException();
            }

            if (visitId == null)
            {
                throw new ArgumentNullException(nameof(visitId));
            }

            if (groupId == null)
            {
                throw new ArgumentNullException(nameof(groupId));
            }

            // Ids are inserted as given; for example, visitId 12 and groupId 7 give
            // v1/app/visit/12/notmet/group/7.
            var url = new Uri($"v1/app/visit/{visitId}/notmet/group/{groupId}", UriKind.Relative);
            var response = await _httpService.Post<object>(url, null);
            if (response.IsErroneous)
            {
                // This is the project's own exception type, not the one in System.Net.Http, and it
                // keeps the response for callers to inspect.
                throw new Exceptions.HttpRequestException("Error setting visit not met.", response);
            }

            // Never returns false: every failure path throws instead.
            return true;
        }

        public async Task<bool> SetVisitCompleted(string visitId, string groupId)
        {
            if (_connectivity.NetworkAccess != NetworkAccess.Internet &&
                _connectivity.NetworkAccess != NetworkAccess.ConstrainedInternet)
            {
                throw new NoInternetConnectionException();
            }

            if (visitId == null)
            {
                throw new ArgumentNullException(nameof(visitId));
            }

            if (groupId == null)
            {
                throw new ArgumentNullException(nameof(groupId));
            }

            // Same flow as SetVisitNotMet, differing only in the complete segment and the error
            // text.
            var url = new Uri($"v1/app/visit/{visitId}/complete/group/{groupId}", UriKind.Relative);
            var response = await _httpService.Post<object>(url, null);
            if (response.IsErroneous)
            {
                throw new Exceptions.HttpRequestException("Error setting visit complete.", response);
            }

            return true;
        }
        #endregion Methods
    }
}
