/*
 * Each call is forwarded unchanged to the static Xamarin.Essentials.SecureStorage API, giving
 * SecureStorageProvider an injected ISecureStorage.
 */
using System.Threading.Tasks;

namespace BelriNex.Services.Storage
{
	/// <summary>
	/// The device's secure storage (Xamarin.Essentials).
	/// </summary>
	public class SecureStorage : ISecureStorage
	{
		public Task<string> GetAsync(string key) => Xamarin.Essentials.SecureStorage.GetAsync(key);

		public Task SetAsync(string key, string value) => Xamarin.Essentials.SecureStorage.SetAsync(key, value);

		/// <summary>
		/// Returns whether an entry was actually removed.
		/// </summary>
		public bool Remove(string key) => Xamarin.Essentials.SecureStorage.Remove(key);

		public void RemoveAll() => Xamarin.Essentials.SecureStorage.RemoveAll();
	}
}
