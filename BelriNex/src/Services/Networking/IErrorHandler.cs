/*
 * Declares handlers for erroneous HTTP responses, for exceptions with or without a display
 * message, and for warnings, plus directly displaying a message.
 */
using System;
using System.Threading.Tasks;
using BelriNex.Models.Networking;

namespace BelriNex.Services.Networking
{
	public interface IErrorHandler
	{
		Task HandleErroneousResponse(HttpResponse response);

		void DisplayException(string displayMessage);

		Task HandleException(Exception exception, string displayMessage);

		Task HandleException(Exception exception);

		void HandleWarning(string displayMessage);
	}
}
