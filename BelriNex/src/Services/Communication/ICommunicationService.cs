/*
 * Declares asynchronous calling and messaging, both addressed by a number string.
 */
using System.Threading.Tasks;

namespace BelriNex.Services.Communication
{
	public interface ICommunicationService
	{
		Task Call(string number);

		Task Message(string number);
	}
}
