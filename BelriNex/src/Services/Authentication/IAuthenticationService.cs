/*
 * Declares asynchronous sign-in, sign-out, access-token and authentication-status calls, each
 * given the calling object as sender.
 */
using System.Threading.Tasks;

namespace BelriNex.Services.Authentication
{
	public interface IAuthenticationService
	{
		Task<bool> IsAuthenticated(object sender);

		Task<string> GetAccessToken(object sender);

		Task Authenticate(object sender);

		Task SignOut(object sender);
	}
}
