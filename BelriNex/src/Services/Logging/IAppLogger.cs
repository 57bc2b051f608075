/*
 * Declares writing log messages, optionally timestamped, and reading or clearing the logs.
 */
using System;

namespace BelriNex.Services.Logging
{
	public interface IAppLogger
	{
		void WriteLog(string message);

		void WriteLog(DateTimeOffset timeStamp, string message);

		string GetLogs();

		void ClearLogs();
	}
}
