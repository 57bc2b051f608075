using System.Net.Http;

namespace BelriNex.Services.Networking
{
    /// <summary>
    /// Erstellt Instanzen vom System.Net.Http API
    /// </summary>
    public class HttpClientFactory : IHttpClientFactory
    {
        /// <summary>
        /// Neue Instanz von der Http-Factory
        /// </summary>
        public HttpClient GetInstance()
        {
            // A new client on every call, so each request gets its own bearer header.
            return new HttpClient();
        }
    }
}
