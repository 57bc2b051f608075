/*
 * Declares marking a visit in a group as not met or completed, each call returning a bool.
 */
using System.Threading.Tasks;

namespace BelriNex.Services.Domain
{
	public interface IVisitService
	{
		Task<bool> SetVisitNotMet(string visitId, string groupId);

		Task<bool> SetVisitCompleted(string visitId, string groupId);
	}
}
