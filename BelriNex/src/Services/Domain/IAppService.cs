/*
 * Declares getting and dismissing the app model, plus setting its push token, location and current
 * group, either by model or by id.
 */
using System.Threading.Tasks;
using BelriNex.Models;

namespace BelriNex.Services.Domain
{
	public interface IAppService
	{
		Task<AppModel> Get(bool dismissCache);

		Task SetPushToken(PushTokenModel pushToken);

		Task SetLocation(GeocoordinateModel geocoordinate);

		Task SetCurrentGroup(GroupModel group);

		Task SetCurrentGroup(string groupId);

		Task DismissAppModel();
	}
}
