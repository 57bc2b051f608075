/*
 * Exposes the current Xamarin.Essentials network access state behind an interface.
 */
using Xamarin.Essentials;

namespace BelriNex.Services.Connectivity
{
	public interface IConnectivity
	{
		NetworkAccess NetworkAccess { get; }
	}
}
