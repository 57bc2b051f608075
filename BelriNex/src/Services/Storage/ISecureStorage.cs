/*
 * Declares async get and set of string values by key, plus removing one key or all keys.
 */
using System.Threading.Tasks;

namespace BelriNex.Services.Storage
{
	public interface ISecureStorage
	{
		Task<string> GetAsync(string key);

		Task SetAsync(string key, string value);

		bool Remove(string key);

		void RemoveAll();
	}
}
