/*
 * Declares a single asynchronous request that yields a token string.
 */
using System.Threading.Tasks;

namespace BelriNex.Services.Notifications
{
	public interface ITokenService
	{
		Task<string> RequestTokenAsync();
	}
}
