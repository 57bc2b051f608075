using System.Threading.Tasks;
using BelriNex.Models;

namespace BelriNex.Services
{
	public interface IAppModelProvider : IObservable<IAppModelObserver>
	{
		void NotifyObserversAppModelChanged(AppModel appModel);

		/// <summary>
		/// Stores the group as the current one and tells every observer but the sender.
		/// </summary>
		Task NotifyObserversGroupChanged(object sender, string groupId);
	}
}
