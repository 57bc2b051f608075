/*
 * Implements IVisitService without network or validation; marking a visit not met or completed
 * always reports true.
 */
using System.Threading.Tasks;

namespace BelriNex.Services.Domain
{
    public class MockVisitService: IVisitService
    {
        public async Task<bool> SetVisitNotMet(string visitId, string groupId)
        {
            return await Task.FromResult(true);
        }

        public async Task<bool> SetVisitCompleted(string visitId, string groupId)
        {
            return await Task.FromResult(true);
        }
    }
}
