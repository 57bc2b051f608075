/*
 * Implements IStreetService without any network or validation: both methods ignore their ids and
 * report success with true.
 */
using System.Threading.Tasks;

namespace BelriNex.Services.Domain
{
    public class MockStreetService: IStreetService
    {
        public async Task<bool> SetStreetInProgress(string streetId, string groupId)
        {
            return await Task.FromResult(true);
        }

        public async Task<bool> SetStreetCompleted(string streetId, string groupId)
        {
            return await Task.FromResult(true);
        }
    }
}
