/*
 * Declares a factory that hands out an HttpClient instance for requests.
 */
using System.Net.Http;

namespace BelriNex.Services.Networking
{
	public interface IHttpClientFactory
	{
		HttpClient GetInstance();
	}
}
