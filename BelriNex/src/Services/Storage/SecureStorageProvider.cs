using System.Threading.Tasks;
using Newtonsoft.Json;

namespace BelriNex.Services.Storage
{
	/// <summary>
	/// Stores objects as JSON in the secure storage.
	/// </summary>
	public class SecureStorageProvider : ISecureStorageProvider
	{
		private readonly ISecureStorage _secureStorage;

		public SecureStorageProvider(ISecureStorage secureStorage)
		{
			_secureStorage = secureStorage;
		}

		public Task Store<TObj>(string storageKey, TObj obj) => _secureStorage.SetAsync(storageKey, JsonConvert.SerializeObject(obj));

		public Task Clear(string storageKey)
		{
			_secureStorage.Remove(storageKey);
			return Task.CompletedTask;
		}

		/// <summary>
		/// A missing key gives default(TObj). With validateJsonSchema, JSON that has members TObj
		/// lacks, or does not fit it at all, gives default(TObj) as well.
		/// </summary>
		public async Task<TObj> Get<TObj>(string storageKey, bool validateJsonSchema = false)
		{
			var json = await _secureStorage.GetAsync(storageKey);
			if (json == null)
			{
				return default(TObj);
			}

			if (!validateJsonSchema)
			{
				return JsonConvert.DeserializeObject<TObj>(json);
			}

			try
			{
				return JsonConvert.DeserializeObject<TObj>(json, new JsonSerializerSettings { MissingMemberHandling = MissingMemberHandling.Error });
			}
			catch (JsonException)
			{
				return default(TObj);
			}
		}
	}
}
