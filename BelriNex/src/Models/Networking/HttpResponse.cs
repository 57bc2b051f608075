using System.Net;
using Newtonsoft.Json;

namespace BelriNex.Models.Networking
{
    /// <summary>
    /// Status and text body of one API answer.
    /// </summary>
    public class HttpResponse
    {
        public string Payload { get; set; }
        public bool IsErroneous { get; set; }
        public HttpStatusCode StatusCode { get; set; }

        /// <summary>
        /// Reads the JSON payload as T.
        /// </summary>
        public T GetBody<T>() => JsonConvert.DeserializeObject<T>(Payload);
    }
}
