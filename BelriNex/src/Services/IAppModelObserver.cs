using BelriNex.Models;

namespace BelriNex.Services
{
	/// <summary>
	/// Told of a newly loaded AppModel and of a change of the current group.
	/// </summary>
	public interface IAppModelObserver
	{
		void NotifyAppModelChanged(AppModel appModel);

		void NotifyGroupChanged(string groupId);
	}
}
