/*
 * Exposes the device's current network access from Xamarin.Essentials, read fresh on each access.
 */
using Xamarin.Essentials;

namespace BelriNex.Services.Connectivity
{
    public class Connectivity : IConnectivity
    {
        public NetworkAccess NetworkAccess => Xamarin.Essentials.Connectivity.NetworkAccess;
    }
}
