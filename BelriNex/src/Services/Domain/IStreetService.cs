/*
 * Declares marking a street in a group as in progress or completed, each call returning a bool.
 */
using System.Threading.Tasks;

namespace BelriNex.Services.Domain
{
	public interface IStreetService
	{
		Task<bool> SetStreetInProgress(string streetId, string groupId);

		Task<bool> SetStreetCompleted(string streetId, string groupId);
	}
}
