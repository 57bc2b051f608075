/*
 * Sends authenticated JSON requests to the API. Each call fetches an access token, builds a fresh
 * HttpClient with it as bearer token, resolves the relative URI against ApiConstants.ApiUrl and
 * wraps the reply in an HttpResponse. Non-success replies go to the error handler, which with
 * ErrorHandler means they surface as exceptions instead of being returned.
 */
using IdentityModel.Client;
using Newtonsoft.Json;
using BelriNex.Constants;
using BelriNex.Exceptions;
using BelriNex.Models.Networking;
using BelriNex.Services.Authentication;
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace BelriNex.Services.Networking
{
    /// <inheritdoc/>
    public class HttpService : IHttpService
    {
        private readonly IHttpClientFactory _httpClientFactory;
        private readonly IAuthenticationService _authenticationService;
        private readonly IErrorHandler _errorHandler;

        /// <summary>
        /// Neue Instanz vom HttpService.
        /// </summary>
        /// <param name="httpClientFactory">Legt fest wie die Http-Requests gestellt werden</param>
        /// <param name="authenticationService">Legt die fest wie die Authentifizierung erfollgt</param>
        /// <param name="errorHandler">Verwaltet Fehler bei Antwort-Antworten</param>
        public HttpService(IHttpClientFactory httpClientFactory, IAuthenticationService authenticationService, IErrorHandler errorHandler)
        {
            _httpClientFactory = httpClientFactory;
            _authenticationService = authenticationService;
            _errorHandler = errorHandler;
        }

        /// <inheritdoc/>
        public async Task<HttpResponse> Get(Uri requestUri, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Rejects null or absolute URIs. Combining a base URI with an absolute one yields the
            // absolute one, so this check keeps Get on ApiConstants.ApiUrl.
            ValidateUri(requestUri);

            var client = await GetClientWithRequestHeaders();
            // ConfigureAwait(false) lets the rest of Get, including HandleResponse, continue off
            // the caller's synchronisation context.
            var response =
                await client.GetAsync(new Uri(ApiConstants.ApiUrl, requestUri), cancellationToken)
                .ConfigureAwait(false);

            return await HandleResponse(response);
        }

        /// <inheritdoc/>
        public async Task<HttpResponse> Post<TModel>(Uri requestUri, TModel payload, CancellationToken cancellationToken = default(CancellationToken))
        {
            var client = await GetClientWithRequestHeaders();
            var response =
                await client.PostAsync(new Uri(ApiConstants.ApiUrl, requestUri),
                    GetHttpContent(payload), cancellationToken);

            return await HandleResponse(response);
        }

        /// <inheritdoc/>
        public async Task<HttpResponse> Put<TModel>(Uri requestUri, TModel payload, CancellationToken cancellationToken = default(CancellationToken))
        {
            var client = await GetClientWithRequestHeaders();
            var response =
                await client.PutAsync(new Uri(ApiConstants.ApiUrl, requestUri),
                    GetHttpContent(payload), cancellationToken);

            return await HandleResponse(response);
        }

        /// <inheritdoc/>
        public async Task<HttpResponse> Delete(Uri requestUri, CancellationToken cancellationToken = default(CancellationToken))
        {
            var client = await GetClientWithRequestHeaders();
            
            var response =
                await client.DeleteAsync(new Uri(ApiConstants.ApiUrl, requestUri), cancellationToken);

            return await HandleResponse(response);
        }

        /// <summary>
        /// A null payload gives null content, so the request is sent without a body. Otherwise the
        /// object is serialised with Json.NET as UTF-8 application/json.
        /// </summary>
        private HttpContent GetHttpContent<TModel>(TModel payload)
        {
            if (payload == null)
            {
                return null;
            }

            var json = JsonConvert.SerializeObject(payload);
            return new StringContent(json, Encoding.UTF8, "application/json");
        }

        private async Task<HttpResponse> HandleResponse(HttpResponseMessage message)
        {
            // The body is read even for failures so the error handler can use it, for example as
            // the MissingAuthenticationException message on 400 or 401. The cancellation token
            // does not cover this read.
            var response = new HttpResponse
            {
                Payload = message.Content != null ? await message.Content.ReadAsStringAsync() : null,
                IsErroneous = !message.IsSuccessStatusCode,
                StatusCode = message.StatusCode
            };

            if (!message.IsSuccessStatusCode)
            {
                // With ErrorHandler this always throws, so the return below is reached only for
                // success codes.
                await _errorHandler.HandleErroneousResponse(response);
            }

            return response;
        }

        private async Task<HttpClient> GetClientWithRequestHeaders()
        {
            // Passes itself to the authentication service. A blank token stops the call with
            // MissingAuthenticationException before any request is sent.
            var accessToken = await _authenticationService.GetAccessToken(this);

            if (string.IsNullOrWhiteSpace(accessToken))
            {
                throw new MissingAuthenticationException("Could not get valid access token. The user must re-authenticate.");
            }

            // A new client is created for each request, so no headers carry over between calls.
            var client = _httpClientFactory.GetInstance();
            client.SetBearerToken(accessToken);

            return client;
        }

        private static void ValidateUri(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException(nameof(uri));
            }

            if (uri.IsAbsoluteUri)
            {
                throw new InvalidOperationException("URI must be relative.");
            }
        }
    }
}
