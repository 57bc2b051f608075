/*
 * Handles failures in one place. HandleErroneousResponse turns an HTTP error response into a typed
 * exception, and HandleException sends the exception to Sentry only when the permission service
 * allows error reports. The display and warning methods raise UI events through the event service,
 * and a null or blank display message never produces a UI event.
 */
using BelriNex.Exceptions;
using System;
using System.Net;
using System.Threading.Tasks;
using BelriNex.Models.Networking;
using BelriNex.Services.Notifications;
using BelriNex.Services.Permissions;
using SharpRaven;
using SharpRaven.Data;

namespace BelriNex.Services.Networking
{
    public class ErrorHandler : IErrorHandler
    {
        /// <summary>
        /// Static fields set by the constructor, so all instances use the dependencies given most
        /// recently.
        /// </summary>
        private static IEventService _eventService;
        private static IPermissionService _permission;
        private static IRavenClient _ravenClient;

        public ErrorHandler(IEventService eventService, IPermissionService permission, IRavenClient ravenClient)
        {
            _eventService = eventService;
            _permission = permission;
            _ravenClient = ravenClient;
        }

        public Task HandleErroneousResponse(HttpResponse response)
        {
            // Every branch throws, so this method never returns a Task, and a caller awaiting it
            // gets the exception at the call. 401 and 400 both become
            // MissingAuthenticationException carrying the response body. Any status not listed, a
            // 500 for example, becomes the generic HttpRequestException.
            switch (response.StatusCode)
            {
                case HttpStatusCode.Unauthorized:
                case HttpStatusCode.BadRequest:
                    throw new MissingAuthenticationException(response.Payload);

                case HttpStatusCode.Forbidden:
                    throw new NotAuthorizedException();

                case HttpStatusCode.Conflict:
                    throw new ConflictException();

                default:
                    throw new HttpRequestException(
                        "Es ist beim laden der Daten ein Fehler aufgetreten. Bitte überprüfen Sie Ihre Internetverbindung oder versuchen Sie es später erneut. Sollten Sie weiterhin Probleme haben können Sie sich an den BelriNex Support (support@app-support.example) wenden.",
                        response
                    );
            }
        }

        public void DisplayException(string displayMessage)
        {
            if (!string.IsNullOrWhiteSpace(displayMessage))
            {
                _eventService.NotifyObserversDisplayErrorMessage(displayMessage);
            }
        }

        public async Task HandleException(Exception exception, string displayMessage)
        {
            if (await _permission.IsErrorReportSendingAllowed())
            {
                _ravenClient.Capture(new SentryEvent(exception));
            }

            if (!string.IsNullOrWhiteSpace(displayMessage))
            {
                _eventService.NotifyObserversDisplayErrorMessage(displayMessage);
            }
        }

        public async Task HandleException(Exception exception)
        {
            // Passing null reports the exception when allowed but shows nothing to the user.
            await HandleException(exception, null);
        }

        public void HandleWarning(string displayMessage)
        {
            if (!string.IsNullOrWhiteSpace(displayMessage))
            {
                _eventService.NotifyObserversDisplayWarning(displayMessage);
            }
        }
    }
}
