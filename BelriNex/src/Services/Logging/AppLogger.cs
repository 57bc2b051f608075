/*
 * Keeps an in-memory log of timestamped lines in one static list shared by all AppLogger
 * instances. GetLogs joins the lines with the platform newline, and ClearLogs starts a fresh list.
 */
using System;
using System.Collections.Generic;

namespace BelriNex.Services.Logging
{
    public class AppLogger : IAppLogger
    {
        private static List<String> _logs = new List<String>();

        public void WriteLog(String message)
        {
            WriteLog(DateTimeOffset.Now, message);
        }

        public void WriteLog(DateTimeOffset timeStamp, String message)
        {
            _logs.Add(timeStamp.ToString("G") + ": " + message);
        }

        public String GetLogs()
        {
            return string.Join(Environment.NewLine, _logs.ToArray());
        }

        public void ClearLogs()
        {
            _logs = new List<String>();
        }
    }
}
