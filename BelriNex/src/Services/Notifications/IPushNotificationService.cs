/*
 * Declares storing a device token, ensuring registration and removing the push token.
 */
using System.Threading.Tasks;

namespace BelriNex.Services.Notifications
{
	public interface IPushNotificationService
	{
		Task StoreDeviceToken(string deviceToken);

		Task EnsureRegistration();

		Task RemovePushToken();
	}
}
