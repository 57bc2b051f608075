/*
 * Declares storing, clearing and retrieving typed objects by storage key, with optional JSON
 * schema validation on retrieval.
 */
using System.Threading.Tasks;

namespace BelriNex.Services.Storage
{
	public interface ISecureStorageProvider
	{
		Task Store<TObj>(string storageKey, TObj obj);

		Task Clear(string storageKey);

		Task<TObj> Get<TObj>(string storageKey, bool validateJsonSchema = false);
	}
}
