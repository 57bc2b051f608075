/*
 * Declares asynchronous GET, POST, PUT and DELETE requests against a Uri, each returning the
 * project's HttpResponse model. POST and PUT send a typed payload, and every call accepts an
 * optional cancellation token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BelriNex.Models.Networking;

namespace BelriNex.Services.Networking
{
	public interface IHttpService
	{
		Task<HttpResponse> Get(Uri requestUri, CancellationToken cancellationToken = default);

		Task<HttpResponse> Post<TModel>(Uri requestUri, TModel payload, CancellationToken cancellationToken = default);

		Task<HttpResponse> Put<TModel>(Uri requestUri, TModel payload, CancellationToken cancellationToken = default);

		Task<HttpResponse> Delete(Uri requestUri, CancellationToken cancellationToken = default);
	}
}
