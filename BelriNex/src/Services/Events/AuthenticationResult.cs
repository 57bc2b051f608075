/*
 * Lists the outcomes an authentication attempt can report: success, cancellation or no internet
 * connection.
 */
namespace BelriNex.Services.Events
{
	public enum AuthenticationResult
	{
		Ok,
		Canceled,
		NoInternetConnection,
	}
}
